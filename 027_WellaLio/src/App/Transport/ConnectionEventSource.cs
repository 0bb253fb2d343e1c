using System;
using System.IO;

namespace App.Transport;

/// <summary>
/// A transport that reports its connection: each change of state and each error.
/// </summary>
internal interface ConnectionEventSource
{
    event EventHandler<StateChange> StateChanged;

    event EventHandler<ErrorEventArgs> Error;
}
