/*
 * Runs one registration request through a submit delegate and tracks the outcome as a small state
 * machine: Created, then Processing, then one finished state (Processed, Canceled or Faulted).
 * Register or Initialize moves the state to Processing and starts ProcessInternalAsync on the
 * thread pool. That method calls the delegate with a token linked to the caller's token and the
 * operation's own source, then records a result, a cancellation or an error. The helpers check and
 * change state under syncRootState, and each real change fires ChangedState; a fault also fires
 * Faulted. The generic subclass adapts a typed handler and exposes the result with its own type.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Adapters;
using WellaLio.Core.Data;
using WellaLio.Core.Extensions;
using WellaLio;

namespace Registration
{
    internal class RegistrationOperation : IRegisterTokenController, IRegisterTokenEvents, IDisposable
    {
        /// <summary>
        /// Held only by Initialize, so two concurrent starts are checked and scheduled one after
        /// the other.
        /// </summary>
        private readonly object syncRoot;
        /// <summary>
        /// Guards state, result and error; Monitor locks are reentrant, so helpers that lock again
        /// inside it, such as CanSetState, do not block.
        /// </summary>
        private readonly object syncRootState;
        /// <summary>
        /// Owned by this operation: Cancel and Dispose cancel it, and ProcessInternalAsync links it
        /// with the caller's token.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource;
        private RegisterRequestState state;

        /// <summary>
        /// Raised from the State setter while syncRootState is usually held, so subscribers run
        /// under that lock.
        /// </summary>
        public event EventHandler<RegisterRequestStateChange> ChangedState;
        public event EventHandler<ErrorEventArgs> Faulted;

        private readonly RegistrationRequest request;
        private readonly SubmitAsyncHandler submitHandler;
        private Exception exception;
        private RegistrationResult resut;
        private bool isDisposed;

        internal RegistrationOperation(RegistrationRequest request, SubmitAsyncHandler submitHandler)
        {
            this.request = request ?? throw new ArgumentNullException(nameof(request));
            this.submitHandler = submitHandler ?? throw new ArgumentNullException(nameof(submitHandler));

            this.cancellationTokenSource = new CancellationTokenSource();
            this.State = RegisterRequestState.Created;
            this.syncRoot = new object();
            this.syncRootState = new object();
        }

        public RegistrationRequest Request => request;

        internal SubmitAsyncHandler GetSubmitHandler => submitHandler;

        #region Private members

        public RegisterRequestState State
        {
            get => state;
            // Assigning the current value does nothing. Otherwise the move is checked before the
            // field changes, so a refused move throws InvalidOperationException and leaves the
            // state as it was. Stale result and error are then cleared, and ChangedState is raised
            // with the new and old values.
            private set
            {
                var oldState = state;
                if (oldState != value)
                {
                    ValidateSetState(value, oldState);

                    state = value;

                    OnReset(value, oldState);
                    OnChangedState(new RegisterRequestStateChange(value, oldState));
                }
            }
        }

        public Exception LastError { get => exception; private set => exception = value; }

        public RegistrationResult GetResult { get => resut; private set => resut = value; }

        private bool IsDisposed { get => isDisposed; set => isDisposed = value; }

        #endregion

        #region Public contants

        /// <returns><see langword="true"/> if request is finished (Processed, Cancelled or Faulted); otherwise <see langword="false"/>.</returns>
        public bool IsFinished
        {
            get
            {
                lock (syncRootState)
                    return State.IsFinished();
            }
        }

        /// <returns><see langword="true"/> if request was processed succesfully; otherwise <see langword="false"/>.</returns>
        public bool MarkProcessed
        {
            get
            {
                var isProcessed = IsState(RegisterRequestState.Processed);
                return isProcessed;
            }
        }

        /// <returns><see langword="true"/> if request was cancelled; otherwise <see langword="false"/>.</returns>
        public bool MarkCanceled
        {
            get
            {
                var isCancelled = IsState(RegisterRequestState.Canceled);
                return isCancelled;
            }
        }

        /// <returns><see langword="true"/> if request was faulted; otherwise <see langword="false"/>.</returns>
        public bool MarkFaulted
        {
            get
            {
                var isFaulted = IsState(RegisterRequestState.Faulted);
                return isFaulted;
            }
        }

        #endregion

        /// <summary>
        /// The own source is cancelled first so a running handler can see it, then the state is
        /// forced through the setter. From Created or Processing it becomes Canceled, from Canceled
        /// nothing changes, and from Processed or Faulted the setter throws
        /// InvalidOperationException. A Canceled state set here makes the later OnProcessed or
        /// OnCanceled call return false.
        /// </summary>
        public void Cancel()
        {
            ThrowIsDisposed();

            cancellationTokenSource.Cancel();
            ResetState(RegisterRequestState.Canceled);
        }

        public void Register()
        {
            Initialize(CancellationToken.None);
        }

        /// <summary>
        /// SetState succeeds only from Created, so a second call, or one after Cancel, starts
        /// nothing. The work is started with Task.Run and not awaited, so this returns at once; an
        /// exception while starting moves the operation to Faulted.
        /// </summary>
        public void Initialize(CancellationToken parentCancellationToken)
        {
            ThrowIsDisposed();

            lock (syncRoot)
            {
                try
                {
                    if (SetState(RegisterRequestState.Processing))
                        Task.Run(() => ProcessInternalAsync(parentCancellationToken));
                }
                catch (Exception ex)
                {
                    OnFaulted(ex);
                }
            }
        }

        private async Task ProcessInternalAsync(CancellationToken parentCancellationToken)
        {
            // Ends without work if Cancel already moved the state away from Processing before the
            // task started.
            if (!IsState(RegisterRequestState.Processing))
                return;

            CancellationTokenSource cancellationTokenSource = null;
            try
            {
                // Created per run and disposed in finally; if either source token fires, the token
                // passed to the handler is cancelled.
                cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(parentCancellationToken, this.cancellationTokenSource.Token);
                var cancellationToken = cancellationTokenSource.Token;

                var handler = GetSubmitHandler;

                var result = await handler.Invoke(Request, cancellationToken)
                    .ConfigureAwait(false);

                bool isProcessed;
                // Only the caller's token is checked here. A handler that returns normally after
                // the parent was cancelled counts as Canceled, while after Cancel on this
                // operation the state is already Canceled and OnProcessed returns false.
                if (!parentCancellationToken.IsCancellationRequested)
                    isProcessed = OnProcessed(result);
                else
                    isProcessed = OnCanceled();
            }
            catch (OperationCanceledException)
            {
                // The result is dropped because Cancel may already have set Canceled, in which
                // case nothing changes.
                _ = OnCanceled();
            }
            catch (Exception ex)
            {
                // Also catches the ArgumentNullException from OnProcessed when the handler returns
                // null, so a null result ends as Faulted.
                OnFaulted(ex);
            }
            finally
            {
                cancellationTokenSource?.Dispose();
            }
        }

        private bool OnCanceled()
        {
            lock (syncRootState)
            {
                var isSet = CanSetState(RegisterRequestState.Canceled);
                if (isSet)
                {
                    GetResult = null;
                    LastError = null;

                    State = RegisterRequestState.Canceled;
                }

                return isSet;
            }
        }

        /// <summary>
        /// Faulted is raised after ChangedState, both under syncRootState; a null exception throws
        /// before any state is touched.
        /// </summary>
        private bool OnFaulted(Exception exception)
        {
            if (exception == null)
                throw new ArgumentNullException(nameof(exception));

            lock (syncRootState)
            {
                var isSet = CanSetState(RegisterRequestState.Faulted);
                if (isSet)
                {
                    GetResult = null;
                    LastError = exception;

                    State = RegisterRequestState.Faulted;

                    OnFaulted(new ErrorEventArgs(exception));
                }

                return isSet;
            }
        }

        private bool OnProcessed(RegistrationResult result)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            lock (syncRootState)
            {
                var isSet = CanSetState(RegisterRequestState.Processed);
                if (isSet)
                {
                    GetResult = result;
                    LastError = null;

                    State = RegisterRequestState.Processed;
                }

                return isSet;
            }
        }

        /// <returns><see langword="true"/> if the current <see cref="State"/> equals <paramref name="state"/>; otherwise <see langword="false"/>.</returns>
        private bool IsState(RegisterRequestState state)
        {
            lock (syncRootState)
                return State == state;
        }

        private void ResetState(RegisterRequestState state)
        {
            lock (syncRootState)
                State = state;
        }

        private bool SetState(RegisterRequestState state)
        {
            lock (syncRootState)
            {
                var currentState = State;
                var result = CanSetState(state, currentState);
                if (result)
                    State = state;

                return result;
            }
        }

        /// <returns><see langword="true"/> if new state could be set; otherwise <see langword="false"/>.</returns>
        private bool CanSetState(RegisterRequestState state)
        {
            lock (syncRootState)
                return CanSetState(state, this.State);
        }

        /// <param name="state">State to set.</param>
        /// <param name="currentState">Current state.</param>
        /// <returns><see langword="true"/> if new state could be set; otherwise <see langword="false"/>.</returns>
        private static bool CanSetState(RegisterRequestState state, RegisterRequestState currentState)
        {
            // From Created any target is allowed, from Processing only a finished one, and from a
            // finished or any other state none. For example, Processing to Processed gives true,
            // but Processed to Canceled gives false, so the first finished state wins.
            if (currentState == RegisterRequestState.Created)
                return true;

            if (currentState == RegisterRequestState.Processing)
                return state.IsFinished();

            if (currentState.IsFinished())
                return false;

            return false;
        }

        /// <param name="state">State to set.</param>
        /// <param name="currentState">Current state.</param>
        private static void ValidateSetState(RegisterRequestState state, RegisterRequestState currentState)
        {
            var isValid = CanSetState(state, currentState);
            if (!isValid)
                throw new InvalidOperationException(
                    string.Format("Cannot change the state from \"{0}\" to \"{1}\".",
                        currentState, state));
        }

        /// <summary>
        /// Keeps LastError only in Faulted and GetResult only in Processed, so both fields match
        /// the new state; oldState is not used.
        /// </summary>
        private void OnReset(RegisterRequestState state, RegisterRequestState oldState)
        {
            if (state != RegisterRequestState.Faulted)
                LastError = null;

            if (state != RegisterRequestState.Processed)
                GetResult = null;
        }

        private void OnChangedState(RegisterRequestStateChange range)
        {
            ChangedState?.Invoke(this, range);
        }

        private void OnFaulted(ErrorEventArgs e)
        {
            Faulted?.Invoke(this, e);
        }

        #region IDisposable

        private void ThrowIsDisposed()
        {
            if (this.IsDisposed)
                throw new ObjectDisposedException(GetType().FullName);
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Cancels the own source before disposing it, which signals the linked token a running
        /// handler holds; the state is left as it is. A second call does nothing, and afterwards
        /// Cancel and Initialize throw ObjectDisposedException.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    cancellationTokenSource.Cancel();
                    cancellationTokenSource.Dispose();
                }

                IsDisposed = true;
            }
        }

        #endregion

        RegistrationResult IRegisterTokenEvents.Result => GetResult;
    }

    /// <summary>
    /// The class's T0 is the result type; Create's own T0 is the request type and hides it.
    /// </summary>
    internal sealed class GenericRegistrationOperation<T0> : RegistrationOperation, ITypedRegisterToken<T0>
        where T0 : RegistrationResult
    {
        /// <summary>
        /// Wraps the typed handler with SubmitHandlerAdapter so the base class can call it with a
        /// plain RegistrationRequest; a null request is refused by the base constructor.
        /// </summary>
        internal static GenericRegistrationOperation<T1> Create<T0, T1>(T0 request, SubmitAsyncHandler<T0, T1> submitHandler)
            where T0 : RegistrationRequest
            where T1 : RegistrationResult
        {
            if (submitHandler == null)
                throw new ArgumentNullException(nameof(submitHandler));

            return new GenericRegistrationOperation<T1>(request, SubmitHandlerAdapter<T0, T1>.ToDelegate(submitHandler));
        }

        internal GenericRegistrationOperation(RegistrationRequest request, SubmitAsyncHandler submitHandler) 
            : base(request, submitHandler)
        {
            // Nothing to do.
        }

        /// <summary>
        /// In Processed this is the result the handler returned, cast to the typed result;
        /// otherwise it is null.
        /// </summary>
        T0 ITypedRegisterToken<T0>.Result => (T0)base.GetResult;
    }
}
