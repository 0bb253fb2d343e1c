/*
 * Tracks one registration through a guarded state machine (Created, Initializing, Initialized,
 * Processing, then a finished or failed state) and runs its steps on background tasks. Register
 * and Initialize only claim the next state under stateLock and then return; InitializeAsync and
 * ProcessAsync do the work and end through one of the Try* methods. Each Try* method re-checks the
 * transition table, stores the result or error, and sets State, which raises StateChanged and
 * sometimes Error. Cancellation flows through a private CancellationTokenSource linked with each
 * caller token, so Cancel and Dispose can stop work that is already running.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Extensions;
using WellaLio.Core.Services;
using Registration;

namespace WellaLio.Core.Data
{
    /// <summary>
    /// A token is built either from a request, which initializes it at once, or from an exchange
    /// pointer, which leaves it in Created until InitializeAsync fetches the stored request.
    /// </summary>
    public class RegisterToken : IRegisterToken, IRegisterControlToken, IDisposable
    {
        public event EventHandler<RegisterStateChange> StateChanged;
        public event EventHandler<ErrorEventArgs> Error;

        private readonly SubmitAsyncHandler submitHandler;
        private readonly RetryRequestAsyncFactoryHandler retryRequestFactory;
        /// <summary>
        /// Guards state and every field written by the Try* methods, so each check of the
        /// transition table and the change that follows it happen as one step.
        /// </summary>
        private readonly object stateLock;
        /// <summary>
        /// Makes each Register call's two-step claim (Initializing, else Processing) atomic
        /// relative to other Register calls, so concurrent calls cannot both start a background
        /// task.
        /// </summary>
        private readonly object registerLock;
        private readonly CancellationTokenSource cancellationSource;
        private readonly IRegistrationRecordExchangePointer registrationRecordExchangePointer;

        /// <summary>
        /// The operation currently being submitted; ProcessAsync replaces it with a fresh one when
        /// the previous operation has already finished.
        /// </summary>
        private RegistrationOperation wrapper;
        private RegisterState state;
        private readonly RegisterTokenRequestContext originalRequestContext;
        private RegistrationRequest originalRequest;
        private RegistrationRequest request;
        private RegisterTokenRequestContext requestContext;
        private RegistrationResult result;
        private Exception lastError;
        private bool initialized;
        private bool disposed;

        private RegisterToken(SubmitAsyncHandler submitHandler, RetryRequestAsyncFactoryHandler retryRequestFactoryHandler)
        {
            this.submitHandler = submitHandler ?? throw new ArgumentNullException(nameof(submitHandler));
            this.retryRequestFactory = retryRequestFactoryHandler ?? throw new ArgumentNullException(nameof(retryRequestFactoryHandler));

            state = RegisterState.Created;

            stateLock = new object();
            registerLock = new object();
            cancellationSource = new CancellationTokenSource();
        }

        public RegisterToken(RegistrationRequest registrationRequest,
            SubmitAsyncHandler submitHandler,
            RetryRequestAsyncFactoryHandler retryRequestFactoryHandler)
            : this(submitHandler, retryRequestFactoryHandler)
        {
            if (registrationRequest == null)
            {
                throw new ArgumentNullException(nameof(registrationRequest));
            }

            // This path accepts only the request types handled by CreateRequestContext; any other
            // type throws NotImplementedException here.
            originalRequestContext = CreateRequestContext(registrationRequest);
            // This moves the token straight from Created to Initialized, so a later Register call
            // skips initialization and goes to Processing.
            TryInitialize(registrationRequest);
        }

        public RegisterToken(IRegistrationRecordExchangePointer registrationRecordExchangePointer,
            SubmitAsyncHandler submitHandler,
            RetryRequestAsyncFactoryHandler retryRequestFactoryHandler)
            : this(submitHandler, retryRequestFactoryHandler)
        {
            this.registrationRecordExchangePointer = registrationRecordExchangePointer ?? throw new ArgumentNullException(nameof(registrationRecordExchangePointer));
            // Request and OriginalRequest stay null until InitializeAsync fetches the exchange;
            // until then only the context copied from the pointer is available.
            originalRequestContext = new RegisterTokenRequestContext(registrationRecordExchangePointer.Request.Context);
            RequestContext = OriginalRequestContext;
        }

        public RegisterTokenRequestContext OriginalRequestContext => originalRequestContext;

        public RegistrationRequest OriginalRequest
        {
            get => originalRequest;
            private set => originalRequest = value;
        }

        public RegistrationRequest Request
        {
            get => request;
            private set => request = value;
        }

        public RegisterTokenRequestContext RequestContext
        {
            get => requestContext;
            private set => requestContext = value;
        }

        public RegistrationResult Result
        {
            get => result;
            private set => result = value;
        }

        public Exception LastError
        {
            get => lastError;
            private set => lastError = value;
        }

        public RegisterState State
        {
            get => state;
            private set
            {
                // Setting the current value again is a no-op with no event. An invalid change
                // throws InvalidOperationException before anything is stored. StateChanged is
                // raised on the calling thread, and the Try* callers still hold stateLock at that
                // point.
                var curState = state;

                if (value != curState)
                {
                    ThrowIfInvalidTransition(value, curState);
                    state = value;
                    OnStateChanged(value, curState);

                    RaiseStateChanged(new RegisterStateChange(value, curState));
                }
            }
        }

        public bool Initialized
        {
            get => initialized;
            private set => initialized = value;
        }

        private bool IsCancellationRequested => cancellationSource.IsCancellationRequested;

        public void Initialize()
        {
            Initialize(CancellationToken.None);
        }

        public void Register()
        {
            Register(CancellationToken.None);
        }

        public void Register(CancellationToken cancellationToken)
        {
            ThrowIfDisposed();

            lock (registerLock)
            {
                try
                {
                    // From Created or InitializeFailed this claims Initializing and runs init
                    // followed by processing. From Initialized or ProcessFailed, Initializing is
                    // not allowed, so the else branch claims Processing instead. A ProcessFailed
                    // token is retried this way.
                    if (TrySetState(RegisterState.Initializing))
                    {
                        // The task is not awaited, so Register returns at once. Results arrive
                        // only through the events and the Result, LastError and State properties.
                        // The async methods catch their own failures.
                        _ = Task.Run(async () =>
                        {
                            await InitializeAsync(cancellationToken)
                                .ConfigureAwait(false);

                            // This succeeds only if initialization reached Initialized. After
                            // InitializeFailed, Canceled or Faulted the transition is rejected and
                            // nothing is processed.
                            if (TrySetState(RegisterState.Processing))
                            {
                                await ProcessAsync(cancellationToken)
                                    .ConfigureAwait(false);
                            }
                        });
                    }
                    else if (TrySetState(RegisterState.Processing))
                    {
                        _ = Task.Run(() => ProcessAsync(cancellationToken));
                    }
                }
                catch (Exception ex)
                {
                    // This catches only synchronous failures, for example an exception thrown by a
                    // StateChanged handler while the state is being claimed.
                    TryFault(ex);
                }
            }
        }

        public void Initialize(CancellationToken cancellationToken)
        {
            if (TrySetState(RegisterState.Initializing))
            {
                _ = Task.Run(() => InitializeAsync(cancellationToken));
            }
        }

        private async Task InitializeAsync(CancellationToken cancellationToken)
        {
            // The task may start after Cancel or another transition has already moved the state,
            // so work only begins if the claimed state still holds.
            if (!IsInState(RegisterState.Initializing))
            {
                return;
            }

            CancellationTokenSource linkedCancellationTokenSource = null;

            try
            {
                linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cancellationSource.Token);
                var linkedCancellationToken = linkedCancellationTokenSource.Token;

                // The fetch uses the linked token, so Cancel or Dispose stops it as well as the
                // caller's token.
                var registrationExchange = (await registrationRecordExchangePointer.FetchAsync(linkedCancellationToken).ConfigureAwait(false)).ToRegistrationExchange();
                var originalRequest = registrationExchange.Request;
                // The fetched request is kept as OriginalRequest, and what is submitted is the
                // request the retry factory derives from it.
                var request = await CreateRetryRequestAsync(registrationExchange.Request, cancellationToken).ConfigureAwait(false);

                TryInitializeWith(originalRequest, request);
            }
            catch (StorageException ex)
            {
                TryFailInitialization(ex);
            }
            catch (OperationCanceledException ex)
            {
                // Only cancellation from this token's own source counts as Canceled. A cancelled
                // caller token or any other OperationCanceledException becomes InitializeFailed,
                // which Register can retry.
                if (IsCancellationRequested)
                {
                    TryCancel();
                }
                else
                {
                    TryFailInitialization(ex);
                }
            }
            catch (Exception ex)
            {
                TryFault(ex);
            }
            finally
            {
                linkedCancellationTokenSource?.Dispose();
            }
        }

        private async Task ProcessAsync(CancellationToken cancellationToken)
        {
            if (!IsInState(RegisterState.Processing))
            {
                return;
            }

            CancellationTokenSource linkedCancellationTokenSource = null;

            try
            {
                linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cancellationSource.Token);
                var linkedCancellationToken = linkedCancellationTokenSource.Token;
                // A local copy is used so the field is replaced only after the new operation has
                // been built and cancellation has been checked again.
                var curWrapper = wrapper;

                // A finished operation means an earlier attempt ended, as on a Register call after
                // ProcessFailed. A new request is derived from the old one and submitted with the
                // same submit handler.
                if (curWrapper.IsFinished)
                {
                    curWrapper = await RetryAsync(curWrapper, linkedCancellationToken)
                        .ConfigureAwait(false);

                    // If Cancel ran while the retry request was being built, this stops before the
                    // new operation replaces wrapper; the catch below then moves the token to
                    // Canceled.
                    linkedCancellationToken.ThrowIfCancellationRequested();

                    wrapper = curWrapper;
                    Request = curWrapper.Request;
                    RequestContext = CreateRequestContext(Request);
                }

                // The linked token is passed, so Cancel() and Dispose() also stop the running
                // submission, not only the caller's token.
                var registrationResult = await WaitForCompletion(curWrapper, linkedCancellationToken).ConfigureAwait(false);

                // The transition is re-checked under the lock, so a completion that arrives after
                // Cancel has already set Canceled is ignored.
                TryComplete(registrationResult);
            }
            catch (GarleLiaRegistrationException ex)
            {
                // A Faulted operation surfaces here as its own LastError. A
                // GarleLiaRegistrationException becomes ProcessFailed, which can be retried, while
                // any other exception type falls through to Faulted.
                TryFailProcessing(ex);
            }
            catch (OperationCanceledException ex)
            {
                // A Canceled operation completes the task with TrySetCanceled, and awaiting it
                // throws TaskCanceledException. If this token's source was not cancelled, that
                // counts as ProcessFailed rather than Canceled.
                if (IsCancellationRequested)
                {
                    TryCancel();
                }
                else
                {
                    TryFailProcessing(ex);
                }
            }
            catch (Exception ex)
            {
                TryFault(ex);
            }
            finally
            {
                linkedCancellationTokenSource?.Dispose();
            }
        }

        /// <summary>
        /// Turns the operation's ChangedState event into a task that completes when the operation
        /// reaches a finished state.
        /// </summary>
        private static Task<RegistrationResult> WaitForCompletion(RegistrationOperation wrapper, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<RegistrationResult>();

            void OnRequestStateChanged(object sender, RegisterRequestStateChange e)
            {
                // Reads the operation's live state rather than the event arguments, so the outcome
                // matches what the operation reports at the moment it finishes.
                var localCurrentState = wrapper.State;

                if (localCurrentState.IsFinished())
                {
                    wrapper.ChangedState -= OnRequestStateChanged;
                    CompleteFromState(localCurrentState);
                }
            }

            void CompleteFromState(RegisterRequestState s)
            {
                switch (s)
                {
                    case RegisterRequestState.Processed:
                        // The TrySet* calls make a second completion harmless, for example when
                        // the handler and the synchronous check below both see the finished state.
                        tcs.TrySetResult(wrapper.GetResult);
                        break;
                    case RegisterRequestState.Canceled:
                        tcs.TrySetCanceled();
                        break;
                    case RegisterRequestState.Faulted:
                        tcs.TrySetException(wrapper.LastError);
                        break;
                }
            }

            try
            {
                // The handler is subscribed before Initialize so a state change raised during
                // Initialize is not missed.
                wrapper.ChangedState += OnRequestStateChanged;
                wrapper.Initialize(cancellationToken);

                // Covers an operation that finished synchronously inside Initialize or was already
                // finished; the handler is removed and the task is completed directly.
                if (wrapper.IsFinished)
                {
                    wrapper.ChangedState -= OnRequestStateChanged;
                    CompleteFromState(wrapper.State);
                }
            }
            catch
            {
                // If subscribing or Initialize throws, the handler is detached so the operation
                // does not keep a handler whose task nobody awaits.
                wrapper.ChangedState -= OnRequestStateChanged;
                throw;
            }

            return tcs.Task;
        }

        private async Task<RegistrationOperation> RetryAsync(RegistrationOperation curWrapper, CancellationToken cancellationToken)
        {
            if (curWrapper == null)
            {
                throw new ArgumentNullException(nameof(curWrapper));
            }

            var newRequest = await CreateRetryRequestAsync(curWrapper.Request, cancellationToken)
                .ConfigureAwait(false);

            // The new operation reuses the previous operation's submit handler instead of the
            // constructor's submitHandler.
            return new RegistrationOperation(newRequest, curWrapper.GetSubmitHandler);
        }

        private async Task<RegistrationRequest> CreateRetryRequestAsync(RegistrationRequest registrationRequest, CancellationToken cancellationToken)
        {
            if (registrationRequest == null)
            {
                throw new ArgumentNullException(nameof(registrationRequest));
            }

            // The factory decides how a retry differs from the request it is given; its result is
            // returned unchanged.
            var newRequest = await retryRequestFactory(registrationRequest, cancellationToken)
                .ConfigureAwait(false);

            return newRequest;
        }

        public void Cancel()
        {
            ThrowIfDisposed();

            // The source is cancelled before the state changes, so running tasks see cancellation.
            // Their later TryCancel then finds Canceled already set and changes nothing.
            cancellationSource.Cancel();

            lock (stateLock)
            {
                // This assigns the state directly instead of using TryCancel, so from a state that
                // does not allow Canceled the setter throws InvalidOperationException, after the
                // source has already been cancelled.
                State = RegisterState.Canceled;
            }
        }

        private bool TryCancel()
        {
            lock (stateLock)
            {
                var hasChanged = CanTransitionTo(RegisterState.Canceled);

                if (hasChanged)
                {
                    // Result and LastError are cleared so a cancelled token reports no outcome
                    // from an earlier attempt.
                    result = default;
                    lastError = default;
                    State = RegisterState.Canceled;
                }

                return hasChanged;
            }
        }

        private bool TryInitialize(RegistrationRequest newRequest)
        {
            return TryInitializeWith(newRequest, newRequest);
        }

        private bool TryInitializeWith(RegistrationRequest orignalRequest, RegistrationRequest newRequest)
        {
            if (orignalRequest == null)
            {
                throw new ArgumentNullException(nameof(orignalRequest));
            }

            if (newRequest == null)
            {
                throw new ArgumentNullException(nameof(newRequest));
            }

            lock (stateLock)
            {
                var hasChanged = CanTransitionTo(RegisterState.Initialized);

                if (hasChanged)
                {
                    // A new operation is created on every successful initialization, using the
                    // constructor's submit handler.
                    var wrapper = new RegistrationOperation(newRequest, submitHandler);

                    this.wrapper = wrapper;
                    this.OriginalRequest = orignalRequest;
                    this.Request = wrapper.Request;
                    // The context is rebuilt from the request actually submitted, which after
                    // InitializeAsync is the retry factory's output rather than the fetched
                    // request.
                    this.RequestContext = CreateRequestContext(wrapper.Request);
                    this.result = default;
                    this.lastError = default;
                    // Initialized remains true after later failures or retries; it records only
                    // that initialization succeeded at least once.
                    this.Initialized = true;

                    State = RegisterState.Initialized;
                }

                return hasChanged;
            }
        }

        private bool TryFailInitialization(Exception exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }

            lock (stateLock)
            {
                var hasChanged = CanTransitionTo(RegisterState.InitializeFailed);

                if (hasChanged)
                {
                    this.lastError = exception ?? throw new ArgumentNullException(nameof(exception));

                    State = RegisterState.InitializeFailed;

                    // Error is raised after the state change, so Error handlers already see
                    // InitializeFailed in State.
                    RaiseError(new ErrorEventArgs(exception));
                }

                return hasChanged;
            }
        }

        private bool TryComplete(RegistrationResult result)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            lock (stateLock)
            {
                var hasChanged = CanTransitionTo(RegisterState.Processed);

                if (hasChanged)
                {
                    // Only success sets result; LastError is left as it was, so it can still hold
                    // the error from an earlier failed attempt.
                    this.result = result;

                    State = RegisterState.Processed;
                }

                return hasChanged;
            }
        }

        private bool TryFailProcessing(Exception exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }

            lock (stateLock)
            {
                var hasChanged = CanTransitionTo(RegisterState.ProcessFailed);

                if (hasChanged)
                {
                    this.lastError = exception;

                    State = RegisterState.ProcessFailed;

                    RaiseError(new ErrorEventArgs(exception));
                }

                return hasChanged;
            }
        }

        private bool TryFault(Exception exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }

            lock (stateLock)
            {
                var hasChanged = CanTransitionTo(RegisterState.Faulted);

                if (hasChanged)
                {
                    this.lastError = exception;

                    State = RegisterState.Faulted;

                    RaiseError(new ErrorEventArgs(exception));
                }

                return hasChanged;
            }
        }

        private bool TrySetState(RegisterState stateValue)
        {
            lock (stateLock)
            {
                var value = State;
                // Unlike assigning State, an invalid transition here returns false instead of
                // throwing, which lets Register probe Initializing and then Processing.
                var hasChanged = IsValidTransition(stateValue, value);

                if (hasChanged)
                {
                    State = stateValue;
                }

                return hasChanged;
            }
        }

        private bool CanTransitionTo(RegisterState stateValue)
        {
            lock (stateLock)
            {
                // stateLock is re-entrant for the same thread, so the Try* methods can call this
                // while already holding it.
                return IsValidTransition(stateValue, State);
            }
        }

        /// <summary>
        /// This is the transition table. For example, Processing → Initialized returns false, so
        /// the State setter would throw. Created may jump straight to Initialized, which the
        /// request constructor relies on. Any state without a case here allows no further
        /// transition.
        /// </summary>
        private static bool IsValidTransition(RegisterState stateValue, RegisterState currentState)
        {
            switch (currentState)
            {
                case RegisterState.Created:
                    return stateValue.IsFinished()
                        || stateValue == RegisterState.Initializing
                        || stateValue == RegisterState.Initialized;
                case RegisterState.Initializing:
                    return stateValue == RegisterState.Initialized
                        || stateValue == RegisterState.InitializeFailed
                        || stateValue == RegisterState.Canceled
                        || stateValue == RegisterState.Faulted;
                case RegisterState.InitializeFailed:
                    return stateValue.IsFinished()
                        || stateValue == RegisterState.Initializing;
                case RegisterState.Initialized:
                    return stateValue.IsFinished()
                        || stateValue == RegisterState.Processing;
                case RegisterState.Processing:
                    return stateValue.IsFinished()
                        || stateValue == RegisterState.ProcessFailed;
                case RegisterState.ProcessFailed:
                    return stateValue.IsFinished()
                        || stateValue == RegisterState.Processing;
                default:
                    return false;
            }
        }

        private bool IsInState(RegisterState stateValue)
        {
            lock (stateLock)
            {
                return state == stateValue;
            }
        }

        private static void ThrowIfInvalidTransition(RegisterState newState, RegisterState currentState)
        {
            if (!IsValidTransition(newState, currentState))
            {
                throw new InvalidOperationException(
                    string.Format(Resources.ExceptionMessages.InvalidStateTransition, currentState, newState)
                    );
            }
        }

        private void OnStateChanged(RegisterState newState, RegisterState oldSate)
        {
        }

        private void RaiseStateChanged(RegisterStateChange args)
        {
            StateChanged?.Invoke(this, args);
        }

        private void RaiseError(ErrorEventArgs e)
        {
            Error?.Invoke(this, e);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeated Dispose calls do nothing. After the first call,
            // Register and Cancel throw ObjectDisposedException.
            if (!disposed)
            {
                if (disposing)
                {
                    // Cancelling before disposing lets running tasks see this source's
                    // cancellation and end as Canceled rather than failing on a disposed source.
                    cancellationSource.Cancel();
                    cancellationSource.Dispose();
                    wrapper?.Dispose();
                }

                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        /// <summary>
        /// Only receipt and location requests are supported; any other request type throws
        /// NotImplementedException, which reaches the constructor or the retry path.
        /// </summary>
        private static RegisterTokenRequestContext CreateRequestContext(RegistrationRequest request)
        {
            if (request is ReceiptRegistrationRequest receiptRegistrationRequst)
            {
                return new RegisterTokenRequestContext(receiptRegistrationRequst);
            }

            if (request is LocationRegistrationRequest locationRegistrationRequest)
            {
                return new RegisterTokenRequestContext(locationRegistrationRequest);
            }

            throw new NotImplementedException(Resources.ExceptionMessages.RequestTypeNotSupported);
        }
    }
}
