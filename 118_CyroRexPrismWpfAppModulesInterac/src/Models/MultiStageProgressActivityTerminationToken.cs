/*
 * Token for a multi-stage activity: it pairs the dialog-closing handle with a progress sink that
 * takes MultiStageProgressUpdate values and reuses the base class's null checks.
 */
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using System;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.Models;

internal sealed class MultiStageProgressActivityTerminationToken : ActivityTerminationTokenBase<MultiStageProgressUpdate>, IMultiStageProgressActivityTerminationToken
{
    public MultiStageProgressActivityTerminationToken(IDisposable dialogClosingHandle, IProgress<MultiStageProgressUpdate> progress)
        : base(dialogClosingHandle, progress)
    {
    }
}
