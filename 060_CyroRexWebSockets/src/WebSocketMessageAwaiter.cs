/*
 * Holds one pending wait for an incoming message that passes a filter, ending it when a timer or
 * caller token fires, when it is cancelled, or when it is disposed. A timer source and the caller
 * token feed a linked termination source whose single registration turns a timer expiry into a
 * TimeoutException failure and other cancellation into a cancel. Cancel, fail, receive and
 * initialize change their flags under a private lock and raise Received, Canceled, Failed or
 * Completed only after releasing it. Completed follows a cancel or failure; a receive sets Message
 * and raises Received without marking completion.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace CyroRex.WebSockets
{
    /// <summary>
    /// Awaits for message with specific <see cref="Filter"/> to arrive.
    /// </summary>
    internal sealed class WebSocketMessageAwaiter : IWebSocketMessageAwaiter
    {
        /// <summary>
        /// Gets the default filter.
        /// </summary>
        internal static readonly Func<WebSocketMessage, bool> DefaultFilter = _ => true;
        /// <summary>
        /// Shared by all awaiters; GetNextNumber increments it atomically, so the first awaiter
        /// gets 1 and concurrent constructions get distinct numbers.
        /// </summary>
        private static long _lastNumber;

        private readonly CancellationTokenRegistration _terminationTokenRegistration;
        private readonly CancellationTokenSource _timerCancellationTokenSource;
        private readonly CancellationTokenSource _terminationTokenSource;
        private readonly CancellationToken _timerCancellationToken;
        private readonly CancellationToken _cancellationToken;
        private readonly object _stateSyncRoot;

        public event EventHandler<WebSocketMessage>? Received;

        public event EventHandler<CancellationToken>? Canceled;

        public event EventHandler<Exception>? Failed;

        public event EventHandler? Completed;

        public WebSocketMessageAwaiter() : this(TimeSpan.FromMilliseconds(Timeout.Infinite), System.Threading.CancellationToken.None, DefaultFilter)
        {
        }

        /// <summary>
        /// An exclusive awaiter must also be private, or the guard throws. The timer source is
        /// created with cancelAfter, so the countdown begins here; Timeout.InfiniteTimeSpan, which
        /// the parameterless constructor passes, means it never fires on its own.
        /// </summary>
        public WebSocketMessageAwaiter(TimeSpan cancelAfter, CancellationToken cancellationToken, Func<WebSocketMessage, bool> filter, bool isExclusive = default, bool isPrivate = default, int? priority = default)
        {
            CommunityToolkit.Diagnostics.Guard.IsNotNull(filter, nameof(filter));
            if (isExclusive) CommunityToolkit.Diagnostics.Guard.IsTrue(isPrivate, nameof(isPrivate), "Exclusive awaiter must be private.");
            Number = GetNextNumber();
            CancelAfter = cancelAfter;
            Filter = filter;
            _cancellationToken = cancellationToken;
            IsExclusive = isExclusive;
            IsPrivate = isPrivate;
            Priority = priority;
            _stateSyncRoot = new object();
            _timerCancellationTokenSource = new CancellationTokenSource(cancelAfter);
            _timerCancellationToken = _timerCancellationTokenSource.Token;
            // Linking means either the timer or the caller token cancels the termination token,
            // which the single registration below observes.
            _terminationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(_timerCancellationToken, cancellationToken);
            _terminationTokenRegistration = _terminationTokenSource.Token.Register(OnTerminationTokenCanceled);
        }

        internal long Number { get; }

        internal TimeSpan CancelAfter { get; }

        public int? Priority { get; init; }

        public bool IsExclusive { get; }

        public bool IsPrivate { get; }

        public Func<WebSocketMessage, bool> Filter { get; }

        public bool IsInitialized { get; private set; } = false;

        [MemberNotNullWhen(true, nameof(Message))]
        public bool IsReceived { get; private set; } = false;

        [MemberNotNullWhen(true, nameof(CancellationToken))]
        public bool IsCanceled { get; private set; } = false;

        [MemberNotNullWhen(true, nameof(Exception))]
        public bool IsFailed { get; private set; } = false;

        public bool IsCompleted { get; private set; } = false;

        public WebSocketMessage? Message { get; private set; }

        public CancellationToken? CancellationToken { get; private set; }

        public Exception? Exception { get; private set; }

        public bool IsDisposed { get; private set; } = false;

        private static long GetNextNumber()
        {
            unchecked { return Interlocked.Increment(ref _lastNumber); }
        }

        /// <summary>
        /// The timer is checked first, so when both have fired the outcome is a TimeoutException
        /// failure; cancellation of the termination source alone, as Dispose does, cancels with
        /// CancellationToken.None.
        /// </summary>
        private void OnTerminationTokenCanceled()
        {
            if (_timerCancellationToken.IsCancellationRequested)
            {
                TryFail(new TimeoutException($"Awaiting response timed out after {CancelAfter}."));
            }
            else if (_cancellationToken.IsCancellationRequested)
            {
                TryCancel(_cancellationToken);
            }
            else
            {
                TryCancel();
            }
        }

        /// <summary>
        /// Called only from TryCancel and TryFail while they hold _stateSyncRoot; the lock is
        /// reentrant, so taking it again here does not block.
        /// </summary>
        private bool TryComplete()
        {
            lock (_stateSyncRoot)
            {
                if (IsDisposed || IsCompleted)
                {
                    return false;
                }

                IsCompleted = true;
                return true;
            }
        }

        public bool TryCancel() => TryCancel(System.Threading.CancellationToken.None);

        private bool TryCancel(CancellationToken ct)
        {
            bool completionEventRequired;

            lock (_stateSyncRoot)
            {
                // A repeated cancel, or a cancel after failure, is a no-op that returns false.
                if (IsDisposed || IsCompleted || IsCanceled)
                {
                    return false;
                }

                IsCanceled = true;
                CancellationToken = ct;
                completionEventRequired = TryComplete();
            }

            // Handlers run outside the lock, Canceled before Completed; Completed is what lets
            // WebSocketMessageAwaiters remove and dispose this awaiter.
            Canceled?.Invoke(this, ct);
            if (completionEventRequired) Completed?.Invoke(this, EventArgs.Empty);

            return true;
        }

        private bool TryFail(Exception exception)
        {
            bool completionEventRequired;

            lock (_stateSyncRoot)
            {
                if (IsDisposed || IsCompleted)
                {
                    return false;
                }

                IsFailed = true;
                Exception = exception;
                completionEventRequired = TryComplete();
            }

            Failed?.Invoke(this, exception);
            if (completionEventRequired) Completed?.Invoke(this, EventArgs.Empty);

            return true;
        }

        /// <summary>
        /// A match sets IsReceived and Message but leaves IsCompleted false, so a later matching
        /// message replaces Message and raises Received again.
        /// </summary>
        public bool TryReceive(WebSocketMessage message)
        {
            lock (_stateSyncRoot)
            {
                if (IsDisposed || IsCompleted || !Filter(message))
                {
                    return false;
                }

                IsReceived = true;
                Message = message;
            }

            Received?.Invoke(this, message);

            return true;
        }

        internal bool Initialize()
        {
            lock (_stateSyncRoot)
            {
                if (IsDisposed || IsCompleted || IsInitialized)
                {
                    return false;
                }

                IsInitialized = true;
            }

            // Restarts the countdown from now: with a CancelAfter of 5 seconds, created at t=0 and
            // initialized at t=2, the timeout fires at t=7, if the timer has not already fired.
            if (CancelAfter != Timeout.InfiniteTimeSpan)
            {
                _timerCancellationTokenSource.CancelAfter(CancelAfter);
            }

            // Reaching here means this call set IsInitialized, so the result is true.
            return IsInitialized;
        }

        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            try
            {
                // Cancelling the termination token before the timer runs
                // OnTerminationTokenCanceled while IsDisposed is still false and the timer is not
                // yet cancelled, so the awaiter is cancelled rather than timed out. The cancel and
                // Completed handlers can therefore still run during disposal.
                _terminationTokenSource.Cancel();
                _timerCancellationTokenSource.Cancel();
                _timerCancellationTokenSource.Dispose();
            }
            catch (ObjectDisposedException)
            {
            }

            // Cancelling again is a no-op if already cancelled; this catch, like the one above,
            // absorbs ObjectDisposedException when a Completed handler such as
            // WebSocketMessageAwaiters.OnCompleted already disposed this awaiter during the first
            // cancel.
            try
            {
                _terminationTokenSource.Cancel();
                _terminationTokenSource.Dispose();
            }
            catch (ObjectDisposedException)
            {
            }

            _terminationTokenRegistration.Dispose();

            // Set last, so handlers triggered during disposal still see the awaiter as not
            // disposed.
            IsDisposed = true;
        }
    }
}
