/*
 * Token for a single-stage progress activity: it pairs the dialog-closing handle with a progress
 * sink that takes ProgressUpdate values.
 */
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using System;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.Models;

internal sealed class ProgressActivityTerminationToken : ActivityTerminationTokenBase<ProgressUpdate>, IProgressActivityTerminationToken
{
    public ProgressActivityTerminationToken(IDisposable dialogClosingHandle, IProgress<ProgressUpdate> progress)
        : base(dialogClosingHandle, progress)
    {
    }
}
