/*
 * Monitors a register token queue processor: its QueueProcessState, the current token and the last
 * exception, with events for changes of state, current item and error.
 */
using System;
using System.IO;
using WellaLio.Core.Data;

namespace WellaLio.Core.Services
{
    public interface IRegisterTokenQueueProcessorMonitor : IDisposable
    {
        event EventHandler<QueueProcessCurrentItemChange> CurrentItemChanged;

        event EventHandler<QueueProcessStateChange> StateChanged;

        event EventHandler<ErrorEventArgs> Error;

        Exception LastError { get; }

        QueueProcessState State { get; }

        IRegisterToken CurrentItem { get; }
    }
}
