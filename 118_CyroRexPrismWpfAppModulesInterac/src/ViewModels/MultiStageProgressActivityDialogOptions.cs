/*
 * Wraps ActivityOptions with a new Progress<MultiStageProgressUpdate> that serves as the channel
 * through which multi-stage updates reach the dialog.
 */
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using System;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;

internal sealed class MultiStageProgressActivityDialogOptions : ActivityDialogOptionsBase
{
    public MultiStageProgressActivityDialogOptions(ActivityOptions options) : base(options)
    {
        Progress = new Progress<MultiStageProgressUpdate>();
    }

    public Progress<MultiStageProgressUpdate> Progress { get; }
}
