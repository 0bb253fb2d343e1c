/*
 * Observable repository connection: the current state, the last exception, and events for state
 * changes and errors.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio.Core.Services
{
    public interface IRecordRepositoryConnection
    {
        RecordRepositoryConnectionState State { get; }

        Exception LastError { get; }

        event EventHandler<RecordRepositoryConnectionStateChange> StateChanged;

        event EventHandler<System.IO.ErrorEventArgs> Error;
    }
}
