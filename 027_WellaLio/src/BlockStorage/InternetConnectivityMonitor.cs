/*
 * Decides whether the Internet is Up, Down or Unknown by sending an HTTP OPTIONS request from a
 * background thread, and tells subscribers whenever that state changes. The thread loops only
 * while a manual reset event is set. The first subscription sets it, and removing the last
 * subscription resets it, so the loop pauses at its next wait. Each replacement of State runs
 * under _stateSyncRoot and notifies the handler list first, then the StateChange event. A network
 * availability change reported by EventDispatcher resets State to Unknown. Disposal cancels the
 * abort token and waits up to five seconds for the thread to end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using WellaLio;
using WellaLio.Threading;
using CommunityToolkit.Diagnostics;
using Annotations;
using CollectionExtensions;
using Commands;
using WellaLio.Core.Data;
using WellaLio.Core.Services;

namespace BlockStorage;

internal class InternetConnectivityMonitor: IInternetConnectivityMonitor
{
    /// <summary>
    /// Upper bound on how long Dispose9 waits for the monitor thread to finish after cancellation.
    /// </summary>
    private static readonly TimeSpan abortTimeout = TimeSpan.FromSeconds(5);

    /// <summary>
    /// Handlers registered through Monitor. Guarded by locking the list itself, and its count
    /// decides when the loop starts and stops.
    /// </summary>
    private readonly IList<EventHandler<InternetConnectionStateChange>> _stateChangeHandlers;
    private readonly ILogger<InternetConnectivityMonitor> _logger;
    private readonly Thread _monitorThread;
    private readonly CancellationTokenSource _abortCancellationTokenSource;
    /// <summary>
    /// Signaled while at least one handler is registered. The monitor thread blocks on it between
    /// probes.
    /// </summary>
    private readonly ManualResetEvent _restartResetEvent;
    private InternetConnectionStateInfo _state;
    /// <summary>
    /// Held around every write to State, so a probe result, a reset to Unknown and a new
    /// subscriber's first snapshot never interleave.
    /// </summary>
    private readonly object _stateSyncRoot;
    private EventHandler? _disposed;
    private readonly Uri? _requestUri;
    private readonly int _retryTimeoutMilliseconds;
    private readonly int _requestTimeoutMilliseconds;
    private readonly CancellationToken _abortCancellationToken;
    private EventHandler<InternetConnectionStateChange>? _stateChange;
    private bool _disposed_;

    internal InternetConnectivityMonitor(
        MonitorOptions options,
        ILogger<InternetConnectivityMonitor> logger
    )
    {
        Guard.IsNotNull(options, nameof(options));
        Guard.IsNotNull(logger, nameof(logger));

        _logger = logger;
        _requestUri = options.Uri;
        _retryTimeoutMilliseconds = options.RetryTimeoutMilliseconds;
        _requestTimeoutMilliseconds = options.RequestTimeoutMilliseconds;
        _stateChangeHandlers = new List<EventHandler<InternetConnectionStateChange>>();
        _abortCancellationTokenSource = new CancellationTokenSource();
        _abortCancellationToken = _abortCancellationTokenSource.Token;
        // The thread is a background thread, so it does not keep the process alive if Dispose is
        // never called.
        _monitorThread = new Thread(() => Monitor())
        {
            Name = GetType().Name,
            IsBackground = true,
        };
        _stateSyncRoot = new object();
        _restartResetEvent = new ManualResetEvent(initialState: false);
        _state = InternetConnectionStateInfo.Unknown;

        // Subscribes before the thread starts, so any availability change after construction
        // resets the state.
        EventDispatcher.Subscribe(NetworkAvailabilityProvider_StateChange);

        _monitorThread.Start();
    }

    public event EventHandler? Disposed
    {
        add
        {
            // Lock-free add: if another thread swapped the delegate between the read and the
            // CompareExchange, the loop retries with the newer value.
            EventHandler? originalValue, currentValue = _disposed;

            do
            {
                originalValue = currentValue;
                var updatedValue = (EventHandler?)Delegate.Combine(originalValue, value);
                currentValue = Interlocked.CompareExchange(ref _disposed, updatedValue, originalValue);
            }
            while (currentValue != originalValue);
        }
        remove
        {
            EventHandler? originalValue, currentValue = _disposed;

            do
            {
                originalValue = currentValue;
                var updatedValue = (EventHandler?)Delegate.Remove(originalValue, value);
                currentValue = Interlocked.CompareExchange(ref _disposed, updatedValue, originalValue);
            }
            while (currentValue != originalValue);
        }
    }


    internal Thread MonitorThread => _monitorThread;

    private Uri? RequestUri => _requestUri;

    private int RetryTimeoutMilliseconds => _retryTimeoutMilliseconds;

    private int RequestTimeoutMilliseconds => _requestTimeoutMilliseconds;

    private CancellationToken AbortToken => _abortCancellationToken;

    private WaitHandle AbortTokenWaitHandle => AbortToken.WaitHandle;

    private bool IsAbortRequested => _abortCancellationTokenSource.IsCancellationRequested;

    public InternetConnectionStateInfo State
    {
        get
        {
            return _state;
        }
        private set
        {
            var stateOriginalValue = _state;
            // Compared by reference, so a new instance with equal values still counts as a change.
            // Every GetState call builds a new instance, so every probe notifies. Assigning the
            // instance already held does nothing.
            if (!ReferenceEquals(value, stateOriginalValue))
            {
                _state = value;

                var stateChange = new InternetConnectionStateChange(value, stateOriginalValue);

                // Registered handlers run before StateChange subscribers. Both run on the writing
                // thread while it still holds _stateSyncRoot.
                OnStateChange(stateChange);

                OnInternalStateChange(stateChange);
            }
        }
    }

    public event EventHandler<InternetConnectionStateChange>? StateChange
    {
        add
        {
            // Same compare-and-swap retry as the Disposed accessors.
            EventHandler<InternetConnectionStateChange>? originalValue, currentValue = _stateChange;

            do
            {
                originalValue = currentValue;
                var updatedValue = (EventHandler<InternetConnectionStateChange>?)Delegate.Combine(originalValue, value);
                currentValue = Interlocked.CompareExchange(ref _stateChange, updatedValue, originalValue);
            }
            while (currentValue != originalValue);
        }
        remove
        {
            EventHandler<InternetConnectionStateChange>? originalValue, currentValue = _stateChange;

            do
            {
                originalValue = currentValue;
                var updatedValue = (EventHandler<InternetConnectionStateChange>?)Delegate.Remove(originalValue, value);
                currentValue = Interlocked.CompareExchange(ref _stateChange, updatedValue, originalValue);
            }
            while (currentValue != originalValue);
        }
    }

    private void Monitor()
    {
        try
        {
            // Each pass waits for a subscriber, respects the retry delay, handles a down network,
            // then probes once.
            while (!IsAbortRequested)
            {
                // WaitAny returns the index of the signaled handle, and index 0 is the abort
                // token. Without subscribers the thread sleeps here.
                if (WaitHandleHelper.WaitAny(new[] { AbortTokenWaitHandle, _restartResetEvent }) == 0)
                    break;

                var state = State;
                // Example: a RequestDate of 10:00:00, a retry of 30000 ms and a current time of
                // 10:00:12 give an 18-second wait. The delay is measured from the last probe, not
                // from now.
                var retryDateTime = state.RequestDate.AddMilliseconds(RetryTimeoutMilliseconds);
                var retryTimeout = retryDateTime - DateTime.UtcNow;

                if (retryTimeout > TimeSpan.Zero)
                {
                    _logger.LogInformation("Waiting {Timeout} seconds...", Math.Round(retryTimeout.TotalSeconds, 3));
                    // Only abort cuts this wait short. The continue then rechecks abort,
                    // subscribers and the delay against whatever State now holds.
                    _ = AbortTokenWaitHandle.WaitOne(retryTimeout);
                    continue;
                }

                _logger.LogInformation("Getting current Internet connection state...");

                if (EventDispatcher.Availability == AvailabilityState.Down)
                {
                    // Records Down without a request, and the fresh timestamp starts a new retry
                    // window.
                    lock (_stateSyncRoot)
                        State = new InternetConnectionStateInfo(InternetConnectionState.Down, DateTime.UtcNow);

                    _logger.LogInformation("Cannot detect Internet connection because network connectivity is down. Waiting for change...");

                    using (var networkAvailabilityWaitHandle = WaitHandleFactory.CreateWaitHandle(p => p.Availability is AvailabilityState.Up or AvailabilityState.Unknown))
                    {
                        var result = WaitHandleHelper.WaitAny(new[] { AbortTokenWaitHandle, networkAvailabilityWaitHandle });
                        if (result == 0)
                            break;

                        // Once the network is back, probing goes ahead only if someone is still
                        // subscribed. Otherwise the loop returns to waiting on the restart event.
                        if (!_restartResetEvent.IsSet())
                            continue;
                    }
                }

                try
                {
                    var stateInfo = GetState(AbortToken);
                    _logger.LogInformation("Current Internet connection state is {State}.", stateInfo.Value);
                }
                catch (Exception ex)
                {
                    // A failed probe leaves State Unknown rather than keeping a stale value.
                    lock (_stateSyncRoot)
                        State = InternetConnectionStateInfo.Unknown;

                    // Cancellation skips the warning, and the loop condition then sees the abort.
                    if (ex is OperationCanceledException)
                        continue;

                    _logger.LogWarning(ex, "Cannot update Internet connection state.");
                }
            }

            _logger.LogInformation("Monitor aborted.");
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Monitor failed.");
        }
    }

    public async Task<InternetConnectionStateInfo> GetStateAsync(
        CancellationToken cancellationToken
    )
    {
        // Runs the blocking probe on a pool thread. The probe also updates State, so callers of
        // this method trigger notifications too.
        return await Task.Run(
            () => GetState(cancellationToken),
            cancellationToken
        )
        .ConfigureAwait(continueOnCapturedContext: false);
    }

    public IDisposable Monitor(
        Action<InternetConnectionStateChange> stateChangeHandler
    )
    {
        if (stateChangeHandler is null)
            throw new ArgumentNullException(nameof(stateChangeHandler));

        // Wraps the action in an EventHandler that drops the sender. Disposing the returned
        // subscription removes that wrapper.
        return Monitor(
            (sender, e) => stateChangeHandler(e)
        );
    }

    public IDisposable Monitor(
        EventHandler<InternetConnectionStateChange> stateChangeHandler
    )
    {
        if (stateChangeHandler is null)
            throw new ArgumentNullException(nameof(stateChangeHandler));

        ThrowIfDisposed();

        // Locks are taken in this order: state, then handlers. This blocks a state write from
        // running between adding the handler and sending it its first snapshot.
        lock (_stateSyncRoot)
        lock (_stateChangeHandlers)
        {
            // Captured before the add, so only the first subscriber starts the loop.
            var addStateChangeHandler = _stateChangeHandlers.Count == 0;

            var subscription = new Subscription(
                () => MonitoringStop(stateChangeHandler)
            );

            _stateChangeHandlers.Add(stateChangeHandler);

            lock (_stateSyncRoot)
            {
                var state = State;
                // The first snapshot uses the current state as both the new and the old value, so
                // every subscriber sees a value before any real change.
                var e = new InternetConnectionStateChange(state, state);
                stateChangeHandler.Invoke(this, e);
            }

            // Setting the event after the handler is added means the first probe's notification
            // reaches this handler.
            if (addStateChangeHandler)
                MonitoringStart();

            return subscription;
        }
    }

    private void MonitoringStart()
    {
        _restartResetEvent.Set();
    }

    private void MonitoringStop()
    {
        _restartResetEvent.Reset();
    }

    private void ThrowIfDisposed()
    {
        if (_disposed_)
            throw new ObjectDisposedException(GetType().FullName);
    }

    private void OnStateChange(InternetConnectionStateChange stateChange)
    {
        Invoke(stateChange);
    }

    private void Invoke(InternetConnectionStateChange stateChange)
    {
        lock (_stateChangeHandlers)
        {
            // The copy lets a handler dispose its own subscription during the call. The lock is
            // reentrant and the removal changes the list, not this array.
            var handlers = _stateChangeHandlers.ToArray();

            foreach (var handler in handlers)
            {
                handler.Invoke(this, stateChange);
            }
        }
    }

    private void MonitoringStop(EventHandler<InternetConnectionStateChange> stateChangeHandler)
    {
        lock (_stateChangeHandlers)
        {
            // Delegates compare by value, so an equal wrapper matches. With duplicates, each
            // subscription removes a single entry.
            var handler = _stateChangeHandlers.FirstOrDefault(p => p == stateChangeHandler);
            // Not found means the handler was already removed, for example by ClearMonitor during
            // disposal.
            if (handler is null)
                return;

            _ = _stateChangeHandlers.Remove(handler);

            // Resetting the event pauses the loop. A probe already running still finishes.
            if (_stateChangeHandlers.Count == 0)
                MonitoringStop();
        }
    }

    private void ClearMonitor()
    {
        lock (_stateChangeHandlers)
        {
            // Drops every handler without their subscriptions, so disposing those subscriptions
            // later finds nothing and returns.
            _stateChangeHandlers.Clear();
            MonitoringStop();
        }
    }

    /// <exception cref="OperationCanceledException"/>
    private InternetConnectionStateInfo GetState(
        CancellationToken cancellationToken
    )
    {
        InternetConnectionState state;

        // A request is attempted whenever availability is not reported Down, which includes
        // Unknown.
        if (EventDispatcher.Availability is AvailabilityState.Up or AvailabilityState.Unknown)
        {
            try
            {
                var request = WebRequest.CreateHttp(RequestUri);
                request.Method = HttpMethod.Options.Method;
                request.Timeout = RequestTimeoutMilliseconds;

                // Any response without an exception means the endpoint was reached, so the state
                // is Up.
                request.GetResponseCancellable(cancellationToken);

                state = InternetConnectionState.Up;
            }
            catch (OperationCanceledException ex)
            {
                state = InternetConnectionState.Unknown;
                _logger.LogWarning(ex, "Aborted get Internet connection state request.");
            }
            catch (WebException ex)
            {
                // Failing to resolve the name or to open a connection means Down. The statuses
                // mapped to Up involve a failure after the request was under way, such as a server
                // error reply or a dropped connection, and are read as Up. Any other status gives
                // Unknown.
                state = ex.Status switch
                {
                    WebExceptionStatus.NameResolutionFailure or
                    WebExceptionStatus.ConnectFailure =>
                        InternetConnectionState.Down,
                    WebExceptionStatus.Success or
                    WebExceptionStatus.ReceiveFailure or
                    WebExceptionStatus.SendFailure or
                    WebExceptionStatus.PipelineFailure or
                    WebExceptionStatus.ProtocolError or
                    WebExceptionStatus.ConnectionClosed or
                    WebExceptionStatus.TrustFailure or
                    WebExceptionStatus.SecureChannelFailure or
                    WebExceptionStatus.ServerProtocolViolation or
                    WebExceptionStatus.KeepAliveFailure or
                    WebExceptionStatus.Timeout or
                    WebExceptionStatus.MessageLengthLimitExceeded or
                    WebExceptionStatus.RequestProhibitedByProxy =>
                        InternetConnectionState.Up,
                    _ =>
                        InternetConnectionState.Unknown,
                };

                _logger.LogError(ex, "Get Internet connection state failed.\nWebException.Status is {Status}. Predicted Internet connection state is {State}.", ex.Status.ToString(), state);
            }
        }
        else
        {
            state = InternetConnectionState.Down;
            _logger.LogInformation("Due to network connectivity is down predicted Internet connection state is {State}.", state);
        }

        var stateInfo = new InternetConnectionStateInfo(state, DateTime.UtcNow);

        // Writing State here sends notifications on whichever thread called GetState.
        lock (_stateSyncRoot)
            State = stateInfo;

        return stateInfo;
    }

    private void OnInternalStateChange(InternetConnectionStateChange stateChange)
    {
        _stateChange?.Invoke(this, stateChange);
    }

    private void NetworkAvailabilityProvider_StateChange(object sender, AvailabilityChangedArgs e)
    {
        // Any availability change discards the known state. The new Unknown also changes the
        // RequestDate the monitor loop reads next.
        lock (_stateSyncRoot)
            State = InternetConnectionStateInfo.Unknown;
    }

    public void Dispose()
    {
        _logger.LogDebug("Disposing...");
        Dispose9(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The first call does the work, and later calls return at once because of the flag.
    /// </summary>
    protected virtual void Dispose9(bool disposing)
    {
        if (_disposed_)
            return;

        if (disposing)
        {
            EventDispatcher.Unsubscribe(NetworkAvailabilityProvider_StateChange);

            // Clears handlers and resets the restart event before cancelling, so the thread has no
            // reason to start another probe.
            ClearMonitor();

            _abortCancellationTokenSource.Cancel();

            // The wait handles are disposed only if the thread ended within abortTimeout. If it is
            // still running, it may still wait on them, so they are left undisposed.
            if (_monitorThread.Join(abortTimeout))
            {
                _restartResetEvent.Dispose();
                _abortCancellationTokenSource.Dispose();
            }
            else
            {
                _logger.LogWarning("Cannot abort monitor thread within {Timeout}. Some resources may not be properly disposed (eg. thread)", abortTimeout.TotalSeconds);
            }
        }

        // Disposed listeners run even when disposing is false. The flag is set only after they
        // return.
        _disposed?.Invoke(this, EventArgs.Empty);

        _disposed_ = true;
    }

    private sealed class Subscription: IDisposable
    {
        /// <summary>
        /// Set to null after its first call, so the remove runs at most once.
        /// </summary>
        private Action? unsubscribe;
        private bool disposedValue;

        public Subscription(Action unsubscribe)
        {
            this.unsubscribe = unsubscribe ?? throw new ArgumentNullException(nameof(unsubscribe));
        }

        /// <summary>
        /// Public, so it can be called directly. A later Dispose then does nothing, because the
        /// action is already null.
        /// </summary>
        public void InvokeOnce()
        {
            this.unsubscribe?.Invoke();
            this.unsubscribe = null;
        }

        private void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.InvokeOnce();
                }

                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            this.Dispose(disposing: true);
        }
    }
}
