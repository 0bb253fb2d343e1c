/*
 * Runs one registration request through a guarded state machine. The request starts as Created;
 * Start moves it to Processing and queues ExecuteAsync on the thread pool. ExecuteAsync calls the
 * SubmitHandler with a token linked to both the caller's token and an internal source, then
 * records the outcome as Processed, Canceled or Faulted. Every state change goes through the State
 * setter, which checks the transition, clears stale Result or LastError and raises
 * RequestStateChanged. Cancel and Dispose both signal the internal token.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Assertions;
using Keys;
using WellaLio;
using Utilities;
using VatRates;
using WellaLio.Core.Data;

namespace Folders
{
    class RegistrationProcessor : IRegisterRequestHandle, IRegisterRequest, IDisposable
    {
        /// <summary>
        /// Guards the state together with Result and LastError; Monitor locks are reentrant, so the
        /// nested locks here do not deadlock.
        /// </summary>
        private readonly object m_syncState;
        /// <summary>
        /// Serializes Start calls so only one of them can move the request into Processing.
        /// </summary>
        private readonly object m_syncRequest;
        private readonly CancellationTokenSource m_cts;
        private RegisterRequestState m_state;

        public event EventHandler<RegisterRequestStateChange>? RequestStateChanged;
        public event EventHandler<ErrorEventArgs>? Error;

        internal RegistrationProcessor(RegistrationRequest request, SubmitHandler submitHandler)
        {
            Request = request ?? throw new ArgumentNullException(nameof(request));
            SubmitHandler = submitHandler ?? throw new ArgumentNullException(nameof(submitHandler));
            m_cts = new CancellationTokenSource();
            State = RegisterRequestState.Created;
            m_syncRequest = new object();
            m_syncState = new object();
        }

        public RegistrationRequest Request { get; }

        internal SubmitHandler SubmitHandler { get; }

        public RegisterRequestState State
        {
            get { return m_state; }
            private set
            {
                // The order matters: validate first, so an invalid transition throws before
                // anything changes; then store, then clear stale fields, and only then notify
                // listeners.
                var old = m_state;
                if (old != value)
                {
                    StateTransition(value, old);
                    m_state = value;
                    StateTransitionImplementation(value, old);
                    OnRequestStateChanged(new RegisterRequestStateChange(value, old));
                }
            }
        }

        public Exception? LastError { get; private set; }
        public RegistrationResult? Result { get; private set; }

        public bool IsFinished
        {
            get
            {
                lock (m_syncState)
                {
                    return State.IsFinal();
                }
            }
        }

        public bool IsProcessed => StateIs(RegisterRequestState.Processed);

        public bool IsCanceled => StateIs(RegisterRequestState.Canceled);

        public bool IsFaulted => StateIs(RegisterRequestState.Faulted);

        /// <summary>
        /// Signals the internal token first, so a handler that is already running sees the
        /// cancellation. The state then goes straight to Canceled, and the setter throws
        /// InvalidOperationException if that transition is not allowed from the current state.
        /// </summary>
        public void Cancel()
        {
            ThrowIfDisposed();
            m_cts.Cancel();
            StateTransition(RegisterRequestState.Canceled);
        }

        public void Start()
        {
            Start(CancellationToken.None);
        }

        public void Start(CancellationToken token)
        {
            ThrowIfDisposed();
            lock (m_syncRequest)
            {
                try
                {
                    // Succeeds only from Created. Processing to Processing fails because
                    // Processing is not a final state, so a second Start does nothing.
                    if (TryStateTransition(RegisterRequestState.Processing))
                    {
                        // Fire and forget: failures are not observed through this task but are
                        // recorded by ExecuteAsync as state and raised through the Error event.
                        Task.Run(() => ExecuteAsync(token));
                    }
                }
                catch (Exception ex)
                {
                    // Also catches exceptions thrown by RequestStateChanged handlers during the
                    // move to Processing, which then fault the request.
                    RequestError(ex);
                }
            }
        }

        private async Task ExecuteAsync(CancellationToken token)
        {
            // Covers a Cancel that lands between Start and the moment the queued task runs.
            if (!StateIs(RegisterRequestState.Processing))
            {
                return;
            }

            CancellationTokenSource? tokenSource = null;
            try
            {
                // Linking the caller's token with m_cts lets either Cancel, Dispose or the caller
                // stop the handler.
                tokenSource = CancellationTokenSource.CreateLinkedTokenSource(token, m_cts.Token);
                var action = tokenSource.Token;

                var result = await SubmitHandler.Invoke(Request, action).ConfigureAwait(continueOnCapturedContext: false);

                // Only the caller's token is checked here. If Cancel ran instead, the state is
                // already no longer Processing, so RequestSuccess finds the transition disallowed
                // and does nothing.
                if (token.IsCancellationRequested)
                {
                    // user requested cancellation
                    RequestCancel();
                }
                else
                {
                    // Sits inside the try block, so a null result (ArgumentNullException) or a
                    // throwing event handler ends up in RequestError.
                    RequestSuccess(result);
                }
            }
            catch (OperationCanceledException)
            {
                RequestCancel();
            }
            catch (Exception ex)
            {
                RequestError(ex);
                return;
            }
            finally
            {
                tokenSource?.Dispose();
            }
        }

        private bool RequestCancel()
        {
            lock (m_syncState)
            {
                // Each Request* method checks and applies its transition under one lock and
                // returns false when the transition is not allowed. This way, when several
                // outcomes race, the first one wins.
                var r = StateTransitionCondition(RegisterRequestState.Canceled);
                if (r)
                {
                    Result = null;
                    LastError = null;
                    State = RegisterRequestState.Canceled;
                }
                return r;
            }
        }

        private bool RequestError(Exception error)
        {
            if (error == null)
            {
                throw new ArgumentNullException(nameof(error));
            }
            lock (m_syncState)
            {
                var r = StateTransitionCondition(RegisterRequestState.Faulted);
                if (r)
                {
                    Result = null;
                    // LastError is set before State so listeners already see it; the setter clears
                    // only Result for Faulted.
                    LastError = error;
                    State = RegisterRequestState.Faulted;
                    // Raised while m_syncState is still held, after the state change has been
                    // announced.
                    OnError(new ErrorEventArgs(error));
                }
                return r;
            }
        }

        private bool RequestSuccess(RegistrationResult result)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }
            lock (m_syncState)
            {
                var r = StateTransitionCondition(RegisterRequestState.Processed);
                if (r)
                {
                    // Result is stored before the state change because the setter keeps it only
                    // when the target is Processed.
                    Result = result;
                    LastError = null;
                    State = RegisterRequestState.Processed;
                }
                return r;
            }
        }

        private bool StateIs(RegisterRequestState state)
        {
            lock (m_syncState)
            {
                return State == state;
            }
        }

        private void StateTransition(RegisterRequestState state)
        {
            lock (m_syncState)
            {
                State = state;
            }
        }

        private bool TryStateTransition(RegisterRequestState state)
        {
            lock (m_syncState)
            {
                var old = State;
                var r = StateTransitionCondition(state, old);
                if (r)
                {
                    State = state;
                }
                return r;
            }
        }

        private bool StateTransitionCondition(RegisterRequestState state) 
        {
            lock (m_syncState)
            {
                return StateTransitionCondition(state, State);
            }
        }

        /// <summary>
        /// Created may go to any state, Processing only to a state for which IsFinal is true, and
        /// any other state to none.
        /// </summary>
        private static bool StateTransitionCondition(RegisterRequestState will, RegisterRequestState old)
        {
            if (old == RegisterRequestState.Created)
            {
                return true;
            }
            if (old == RegisterRequestState.Processing)
            {
                return will.IsFinal();
            }
            old.IsFinal();
            return false;
        }

        private static void StateTransition(RegisterRequestState will, RegisterRequestState old)
        {
            if (!StateTransitionCondition(will, old))
            {
                throw new InvalidOperationException($"Notification status transition from '{old}' to '{will}' is invalid.");
            }
        }

        /// <summary>
        /// Keeps the invariant that LastError is set only in Faulted and Result only in Processed.
        /// </summary>
        private void StateTransitionImplementation(RegisterRequestState will, RegisterRequestState old)
        {
            if (will != RegisterRequestState.Faulted)
            {
                LastError = null;
            }
            if (will != RegisterRequestState.Processed)
            {
                Result = null;
            }
        }

        private void OnRequestStateChanged(RegisterRequestStateChange e)
        {
            RequestStateChanged?.Invoke(this, e);
        }

        private void OnError(ErrorEventArgs e)
        {
            Error?.Invoke(this, e);
        }


        private bool Disposed { get; set; }

        /// <summary>
        /// Cancels any running handler through the linked token before disposing the source. The
        /// state is left unchanged, and afterwards Start and Cancel throw ObjectDisposedException.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!Disposed)
            {
                if (disposing)
                {
                    m_cts.Cancel();
                    m_cts.Dispose();
                }
                Disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }

        private void ThrowIfDisposed()
        {
            if (Disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        /// <summary>
        /// Explicit implementation that forwards to the public Result property.
        /// </summary>
        RegistrationResult? IRegisterRequest.Result => Result;

    }
}
