/*
 * Token for a text-message activity: it pairs the handle that closes the dialog with a progress
 * sink that takes string messages.
 */
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using System;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.Models;

internal sealed class ActivityTerminationToken : ActivityTerminationTokenBase<string>, IActivityTerminationToken
{
    public ActivityTerminationToken(IDisposable dialogClosingHandle, IProgress<string> progress)
        : base(dialogClosingHandle, progress)
    {
    }
}
