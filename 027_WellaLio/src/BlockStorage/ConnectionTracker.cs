/*
 * Keeps one connection's current state and most recent exception, and reports changes through two
 * events. Subscriptions made through the explicit interface events and through the public
 * Add/Remove methods all edit the same two delegate fields. Connect and Fail are the only state
 * changes. Each records the previous state, writes the new state, and then raises StateChanged
 * with the new and previous states. Fail also raises Error afterwards.
 */
using WellaLio;
using System;
using System.IO;
using Utilities;

namespace BlockStorage;

internal sealed class ConnectionTracker : IConnectionMonitor
{
    /// <summary>
    /// Explicit interface events forward to the public methods, so subscribing here and calling
    /// AddErrorOccurred directly end up in the same handler list.
    /// </summary>
    event EventHandler<ErrorEventArgs> WellaLio.Core.Services.IRecordRepositoryConnection.Error
    {
        add => AddErrorOccurred(value);
        remove => RemoveErrorOccurred(value);
    }

    event EventHandler<RecordRepositoryConnectionStateChange> WellaLio.Core.Services.IRecordRepositoryConnection.StateChanged
    {
        add => AddStateChanged(value);
        remove => RemoveStateChanged(value);
    }

    private WellaLio.Core.Data.RecordRepositoryConnectionState state;
    /// <summary>
    /// Null until Fail stores an exception, and cleared again by a real transition in Connect.
    /// </summary>
    private Exception lastError;
    private EventHandler<ErrorEventArgs> errorOccurred;
    private EventHandler<RecordRepositoryConnectionStateChange> stateChanged;
    public WellaLio.Core.Data.RecordRepositoryConnectionState State
    {
        get
        {
            return state;
        }
        private set
        {
            state = value;
        }
    }

    public Exception LastError
    {
        get
        {
            return lastError;
        }
        private set
        {
            lastError = value;
        }
    }

    /// <summary>
    /// Lock-free subscribe. It builds a combined list from a snapshot and swaps it in only if the
    /// field still holds that snapshot. For example, if another thread adds handler B between the
    /// read and the exchange, CompareExchange returns the list containing B. That differs from the
    /// snapshot, so the loop retries with it and neither handler is lost.
    /// </summary>
    public void AddErrorOccurred(EventHandler<ErrorEventArgs> handler)
    {
        EventHandler<ErrorEventArgs> eventHandler = errorOccurred;
        EventHandler<ErrorEventArgs> eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler<ErrorEventArgs> value = (EventHandler<ErrorEventArgs>)Delegate.Combine(eventHandler2, handler);
            eventHandler = System.Threading.Interlocked.CompareExchange(ref errorOccurred, value, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    /// <summary>
    /// Same retry loop as AddErrorOccurred. Delegate.Remove leaves the list unchanged when the
    /// handler is absent, and returns null when the last handler is removed.
    /// </summary>
    public void RemoveErrorOccurred(EventHandler<ErrorEventArgs> handler)
    {
        EventHandler<ErrorEventArgs> eventHandler = errorOccurred;
        EventHandler<ErrorEventArgs> eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler<ErrorEventArgs> value = (EventHandler<ErrorEventArgs>)Delegate.Remove(eventHandler2, handler);
            eventHandler = System.Threading.Interlocked.CompareExchange(ref errorOccurred, value, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    /// <summary>
    /// Same lock-free combine-and-retry pattern as AddErrorOccurred, applied to the state-change
    /// list.
    /// </summary>
    public void AddStateChanged(EventHandler<RecordRepositoryConnectionStateChange> handler)
    {
        EventHandler<RecordRepositoryConnectionStateChange> eventHandler = stateChanged;
        EventHandler<RecordRepositoryConnectionStateChange> eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler<RecordRepositoryConnectionStateChange> value = (EventHandler<RecordRepositoryConnectionStateChange>)Delegate.Combine(eventHandler2, handler);
            eventHandler = System.Threading.Interlocked.CompareExchange(ref stateChanged, value, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    public void RemoveStateChanged(EventHandler<RecordRepositoryConnectionStateChange> handler)
    {
        EventHandler<RecordRepositoryConnectionStateChange> eventHandler = stateChanged;
        EventHandler<RecordRepositoryConnectionStateChange> eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler<RecordRepositoryConnectionStateChange> value = (EventHandler<RecordRepositoryConnectionStateChange>)Delegate.Remove(eventHandler2, handler);
            eventHandler = System.Threading.Interlocked.CompareExchange(ref stateChanged, value, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    /// <summary>
    /// Calling this while already Connected does nothing: no event fires and LastError is kept.
    /// </summary>
    public void Connect()
    {
        if (State != WellaLio.Core.Data.RecordRepositoryConnectionState.Connected)
        {
            WellaLio.Core.Data.RecordRepositoryConnectionState previousState = State;
            LastError = null;
            State = WellaLio.Core.Data.RecordRepositoryConnectionState.Connected;
            WellaLio.RecordRepositoryConnectionStateChange change = new WellaLio.RecordRepositoryConnectionStateChange(State, previousState);
            // The null-conditional call reads the field once, so an unsubscribe racing with this
            // line cannot cause a null invocation.
            stateChanged?.Invoke(this, change);
        }
    }

    /// <summary>
    /// Unlike Connect, this has no guard. Failing while already Disconnected still raises
    /// StateChanged with equal new and previous states, and then raises Error.
    /// </summary>
    public void Fail(Exception exception)
    {
        WellaLio.Core.Data.RecordRepositoryConnectionState previousState = State;
        LastError = exception;
        State = WellaLio.Core.Data.RecordRepositoryConnectionState.Disconnected;
        WellaLio.RecordRepositoryConnectionStateChange change = new WellaLio.RecordRepositoryConnectionStateChange(State, previousState);
        // StateChanged handlers run before the error event, and by then they already see LastError
        // set to this exception.
        stateChanged?.Invoke(this, change);
        ErrorEventArgs errorEventArgs = new ErrorEventArgs(exception);
        errorOccurred?.Invoke(this, errorEventArgs);
    }
}
