/*
 * Wraps ActivityOptions with a new Progress<string>. ActivityDialogViewModel listens to that
 * object's ProgressChanged to update the shown message.
 */
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using System;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;

internal sealed class ActivityDialogOptions : ActivityDialogOptionsBase
{
    public ActivityDialogOptions(ActivityOptions options) : base(options)
    {
        Progress = new Progress<string>();
    }

    public Progress<string> Progress { get; }
}
