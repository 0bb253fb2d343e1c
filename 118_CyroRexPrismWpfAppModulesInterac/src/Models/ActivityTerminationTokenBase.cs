/*
 * Shared token logic for all activity kinds. The constructor requires a non-null dialog-closing
 * handle and a non-null progress sink. Callers report through Progress, and TerminateActivity
 * disposes the handle.
 */
using System;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.Models;

internal abstract class ActivityTerminationTokenBase<TProgress>
{
    private readonly IDisposable dialogClosingHandle;

    public ActivityTerminationTokenBase(IDisposable dialogClosingHandle, IProgress<TProgress> progress)
    {
        this.dialogClosingHandle = dialogClosingHandle
            ?? throw new ArgumentNullException(nameof(dialogClosingHandle));
        Progress = progress ?? throw new ArgumentNullException(nameof(progress));
    }

    public IProgress<TProgress> Progress { get; }

    public void TerminateActivity()
    {
        dialogClosingHandle.Dispose();
    }
}
