/*
 * Wraps ActivityOptions with a new Progress<ProgressUpdate> that serves as the channel through
 * which single-stage progress updates reach the dialog.
 */
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using System;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;

internal sealed class ProgressActivityDialogOptions : ActivityDialogOptionsBase
{
    public ProgressActivityDialogOptions(ActivityOptions options) : base(options)
    {
        Progress = new Progress<ProgressUpdate>();
    }

    public Progress<ProgressUpdate> Progress { get; }
}
