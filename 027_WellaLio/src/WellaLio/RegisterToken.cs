/*
 * Drives one registration through a state machine guarded by stateLock, from Created or
 * Initialized through Initializing and Processing to an end state. A token built from a request is
 * initialized at once. A token built from a record exchange pointer must first fetch the stored
 * exchange and pass its request through requestFactory. Register and Initialize only change the
 * state and start background tasks, so callers learn the outcome through StateChanged, Error,
 * Result and LastError. Each processing attempt runs a RegistrationProcessor, waits for it to
 * reach a final state, and maps that state or the thrown exception onto Processed, ProcessFailed,
 * Canceled or Faulted.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Payme;
using Folders;
using Utilities;
using VatRates;
using WellaLio.Core.Data;
using WellaLio.Core.Services;

namespace WellaLio {
    public class RegisterToken : IRegisterToken, IRegisterControlToken, IDisposable {
        /// <summary>
        /// Handed to every RegistrationProcessor that TryInitialize creates; refreshed sessions
        /// reuse the previous processor's SubmitHandler instead.
        /// </summary>
        private readonly SubmitContext submitContext;
        /// <summary>
        /// Turns a stored or earlier request into the request that is actually submitted; it is
        /// called in InitializeAsync and again before each repeated processing attempt.
        /// </summary>
        private readonly RetryRequestAsyncFactoryHandler requestFactory;
        /// <summary>
        /// Guards every read and change of state; Monitor is re-entrant, so the Try methods can
        /// call CanTransitionTo and the State setter while already holding it.
        /// </summary>
        private readonly object stateLock;
        /// <summary>
        /// Makes Register's two transition attempts a single step with respect to other Register
        /// calls.
        /// </summary>
        private readonly object registerLock;
        /// <summary>
        /// Owned by the token and tripped by Cancel and Dispose; each background step links it with
        /// the caller's token, so IsCancellationRequested tells a token-level cancel from a
        /// caller-level one.
        /// </summary>
        private readonly CancellationTokenSource cancellationSource;
        /// <summary>
        /// Null for tokens built from a request; InitializeAsync dereferences it.
        /// </summary>
        private readonly IRegistrationRecordExchangePointer? recordExchangePointer;

        /// <summary>
        /// Processor for the current attempt; replaced on initialization and when a finished one is
        /// refreshed, and disposed with the token.
        /// </summary>
        private RegistrationProcessor? activeSession;
        private RegisterState state;
        private readonly RegisterTokenRequestContext originalRequestContext;
        private RegistrationRequest? originalRequest;
        private RegistrationRequest? request;
        /// <summary>
        /// For pointer-built tokens this starts as the stored context and is replaced once
        /// initialization produces a request.
        /// </summary>
        private RegisterTokenRequestContext requestContext;
        private RegistrationResult? result;
        private Exception? lastError;
        private bool initialized;
        private bool disposed;

        public event EventHandler<RegisterStateChange>? StateChanged;
        public event EventHandler<ErrorEventArgs>? Error;


        private RegisterToken(SubmitContext submitContext, RetryRequestAsyncFactoryHandler requestFactory) {
            this.submitContext = submitContext ?? throw new ArgumentNullException(nameof(submitContext));
            this.requestFactory = requestFactory ?? throw new ArgumentNullException(nameof(requestFactory));
            this.state = RegisterState.Created;
            this.stateLock = new object();
            this.registerLock = new object();
            this.cancellationSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Created allows a move to Initialized, so the token ends this constructor Initialized,
        /// with the request serving as both the original and the submitted request and no factory
        /// call.
        /// </summary>
        internal RegisterToken(RegistrationRequest request, SubmitContext submitContext, RetryRequestAsyncFactoryHandler requestFactory)
            : this(submitContext, requestFactory) {

            if (request == null) {
                throw new ArgumentNullException(nameof(request));
            }

            this.originalRequestContext = CreateRequestContext(request);
            TryInitialize(request);
        }

        /// <summary>
        /// The token stays Created here; Initialize or Register must fetch the exchange before
        /// anything can be submitted.
        /// </summary>
        internal RegisterToken(IRegistrationRecordExchangePointer recordExchangePointer, SubmitContext submitContext, RetryRequestAsyncFactoryHandler requestFactory)
            : this(submitContext, requestFactory) {

            this.recordExchangePointer = recordExchangePointer ?? throw new ArgumentNullException(nameof(recordExchangePointer));
            this.originalRequestContext = new RegisterTokenRequestContext(recordExchangePointer.Request.Context);
            this.RequestContext = OriginalRequestContext;
        }

        public RegisterTokenRequestContext OriginalRequestContext {
            get {
                return this.originalRequestContext;
            }
        }

        public RegistrationRequest? OriginalRequest {
            get {
                return this.originalRequest;
            }
            private set {
                this.originalRequest = value;
            }
        }

        public RegistrationRequest? Request {
            get {
                return this.request;
            }
            private set {
                this.request = value;
            }
        }

        public RegisterTokenRequestContext RequestContext {
            get {
                return this.requestContext;
            }
            private set {
                this.requestContext = value;
            }
        }

        public RegistrationResult? Result {
            get {
                return this.result;
            }
            private set {
                this.result = value;
            }
        }

        public Exception? LastError {
            get {
                return this.lastError;
            }
            private set {
                this.lastError = value;
            }
        }

        public RegisterState State {
            get {
                return this.state;
            }
            // Assigning the current value returns before validation, so repeating a state never
            // throws; any other disallowed move throws InvalidOperationException and leaves the
            // state unchanged. StateChanged handlers run synchronously on the thread making the
            // change, inside stateLock where the caller holds it.
            private set {
                var oldState = this.state;
                if (value == oldState) {
                    return;
                }

                ValidateTransition(value, oldState);

                this.state = value;

                OnStateChanged(value, oldState);
                RaiseStateChanged(new RegisterStateChange(value, oldState));
            }
        }

        public bool Initialized {
            get {
                return this.initialized;
            }
            private set {
                this.initialized = value;
            }
        }

        /// <summary>
        /// Reflects only the token's own source, not any token a caller passed in.
        /// </summary>
        private bool IsCancellationRequested {
            get {
                return this.cancellationSource.IsCancellationRequested;
            }
        }


        public void Initialize() {
            Initialize(CancellationToken.None);
        }

        public void Register() {
            Register(CancellationToken.None);
        }

        /// <summary>
        /// Returns without waiting. A pointer-built token in Created or InitializeFailed moves to
        /// Initializing and then, in the background, to Processing. A request-built token in
        /// Initialized is refused Initializing and moves straight to Processing, as does a token in
        /// ProcessFailed.
        /// </summary>
        public void Register(CancellationToken cancellationToken) {
            ThrowIfDisposed();

            lock (this.registerLock) {
                try {
                    if (TryTransition(RegisterState.Initializing)) {
                        _ = Task.Run(async () => {
                            await InitializeAsync(cancellationToken).ConfigureAwait(false);

                            // Succeeds only if initialization reached Initialized; after
                            // InitializeFailed, Canceled or Faulted the run stops here.
                            if (TryTransition(RegisterState.Processing)) {
                                await ProcessAsync(cancellationToken).ConfigureAwait(false);
                            }
                        });

                    } else if (TryTransition(RegisterState.Processing)) {
                        _ = Task.Run(() => ProcessAsync(cancellationToken));
                    }

                } catch (Exception error) {
                    TryFault(error);
                }
            }
        }

        public void Initialize(CancellationToken cancellationToken) {
            if (TryTransition(RegisterState.Initializing)) {
                _ = Task.Run(() => InitializeAsync(cancellationToken));
            }
        }

        private async Task InitializeAsync(CancellationToken cancellationToken) {
            try {
                // The state may have moved, for example through Cancel, between the transition and
                // this task starting.
                if (!IsInState(RegisterState.Initializing)) {
                    return;
                }

                using var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, this.cancellationSource.Token);
                var linkedToken = tokenSource.Token;

                var exchange = (await this.recordExchangePointer!.FetchAsync(linkedToken).ConfigureAwait(false)).ToRegistrationExchange();

                var originalRequest = exchange.Request;

                // The factory receives the caller's token rather than the linked one.
                var request = await CreateRequestAsync(originalRequest, cancellationToken).ConfigureAwait(false);

                // Returns false without effect if the state has already left Initializing, for
                // example after Cancel, so the fetched request is dropped.
                TryInitialize(originalRequest, request);

            } catch (StorageException storageError) {
                // InitializeFailed allows Initializing again, so a later Register or Initialize
                // call retries the fetch.
                TryFailInitialize(storageError);

                return;

            } catch (OperationCanceledException operationError) {
                // A cancel from the token's own source ends in Canceled; a cancel from the
                // caller's token only ends in InitializeFailed, which can be retried.
                if (IsCancellationRequested) {
                    TryCancel();

                } else {
                    TryFailInitialize(operationError);
                }

            } catch (Exception error) {
                TryFault(error);

                return;
            }
        }

        private async Task ProcessAsync(CancellationToken cancellationToken) {
            try {
                if (!IsInState(RegisterState.Processing)) {
                    return;
                }

                using var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, this.cancellationSource.Token);
                var linkedToken = tokenSource.Token;

                //preinitialize request and request context
                var state = this.activeSession!;
                // A processor that already finished an earlier attempt is not restarted: a new
                // request is built from its request and wrapped in a new processor. On the first
                // attempt the processor from TryInitialize is used as it is.
                if (state.IsFinished) {
                    state = await RefreshSessionAsync(state, linkedToken).ConfigureAwait(false);
                    // Checked after the refresh so that a cancel during the factory call does not
                    // start a submission.
                    linkedToken.ThrowIfCancellationRequested();

                    this.activeSession = state;
                    // Request and RequestContext are updated here without taking stateLock.
                    this.Request = state.Request;
                    this.RequestContext = CreateRequestContext(state.Request);
                }

                // step2: submit request
                var result = await WaitForResultAsync(state, linkedToken).ConfigureAwait(false);
                // Records the result only if the move to Processed is allowed; after Cancel the
                // state is Canceled, which allows nothing, so the result is dropped.
                TryComplete(result);

            } catch (GarleLiaRegistrationException applicationError) {
                // ProcessFailed allows Processing again, so Register retries this attempt with a
                // refreshed session.
                TryFailProcess(applicationError);
                return;

            } catch (OperationCanceledException operationError) {
                // A processor ending Canceled arrives here as a TaskCanceledException from
                // TrySetCanceled; it becomes Canceled only if the token's own source was tripped.
                if (IsCancellationRequested) {
                    TryCancel();

                } else {
                    TryFailProcess(operationError);
                }

            } catch (Exception error) {
                // Errors the classifier rejects end in Faulted, which allows no further
                // transition.
                if (RegistrationErrorClassifier.IsRetryable(error)) {
                    TryFailProcess(error);

                } else {
                    TryFault(error);
                }

                return;
            }
        }

        /// <summary>
        /// Bridges the processor's state events to a task. The task completes with the result on
        /// Processed, is canceled on Canceled, and faults with the processor's LastError on
        /// Faulted.
        /// </summary>
        private static Task<RegistrationResult> WaitForResultAsync(RegistrationProcessor requestState, CancellationToken cancellationToken) {
            var task = new TaskCompletionSource<RegistrationResult>();


            void OnRequestStateChanged(object? _, RegisterRequestStateChange change) {
                var state = requestState.State;

                if (!RegisterRequestStateExtensions.IsFinal(state)) {
                    return;
                }

                // Unsubscribes before completing so that later state events from the processor are
                // ignored.
                requestState.RemoveError(OnRequestStateChanged);

                CompleteFromState(state);
            }

            // Uses the TrySet methods, so when the handler already completed the task during
            // Start, the IsFinished path below has no effect.
            void CompleteFromState(RegisterRequestState state) {
                switch (state) {
                    case RegisterRequestState.Processed:
                        task.TrySetResult(requestState.Result!);
                        break;

                    case RegisterRequestState.Canceled:
                        task.TrySetCanceled();
                        break;

                    case RegisterRequestState.Faulted:
                        task.TrySetException(requestState.LastError!);
                        break;
                }
            }

            try {
                // Subscribes before Start so that a final state reached during Start is not
                // missed.
                requestState.AddError(OnRequestStateChanged);
                requestState.Start(cancellationToken);

                // Covers a processor that finishes synchronously inside Start.
                if (requestState.IsFinished) {
                    requestState.RemoveError(OnRequestStateChanged);

                    CompleteFromState(requestState.State);
                }

            } catch {
                // Detaches the handler from the processor before the exception propagates into
                // ProcessAsync's catch blocks.
                requestState.RemoveError(OnRequestStateChanged);
                throw;
            }

            return task.Task;
        }

        /// <summary>
        /// Builds from the session's current request, which is already factory output, not from
        /// OriginalRequest.
        /// </summary>
        private async Task<RegistrationProcessor> RefreshSessionAsync(RegistrationProcessor requestState, CancellationToken cancellationToken) {
            if (requestState == null) {
                throw new ArgumentNullException(nameof(requestState));
            }

            var request = await CreateRequestAsync(requestState.Request, cancellationToken).ConfigureAwait(false);

            return new RegistrationProcessor(request, requestState.SubmitHandler);
        }

        private async Task<RegistrationRequest> CreateRequestAsync(RegistrationRequest originalRequest, CancellationToken cancellationToken) {
            if (originalRequest == null) {
                throw new ArgumentNullException(nameof(originalRequest));
            }

            var request = await this.requestFactory(originalRequest, cancellationToken).ConfigureAwait(false);

            return request;
        }

        /// <summary>
        /// Trips the source first so that background steps stop, then forces Canceled through the
        /// setter. From Processed or Faulted the setter throws InvalidOperationException after the
        /// source has been tripped. Unlike TryCancel, it leaves Result and LastError as they are.
        /// </summary>
        public void Cancel() {
            ThrowIfDisposed();
            
            this.cancellationSource.Cancel();

            lock (this.stateLock) {
                this.State = RegisterState.Canceled;
            }
        }

        /// <summary>
        /// Used by background steps after a token-level cancel; it clears Result and LastError and
        /// reports false when Canceled is not reachable.
        /// </summary>
        private bool TryCancel() {
            lock (this.stateLock) {

                var canTransition = CanTransitionTo(RegisterState.Canceled);
                if (canTransition) {
                    this.Result = null;
                    this.LastError = null;

                    this.State = RegisterState.Canceled;
                }

                return canTransition;
            }
        }

        private bool TryInitialize(RegistrationRequest request) {
            return TryInitialize(request, request);
        }

        /// <summary>
        /// Builds the processor from the produced request and records both requests. It clears any
        /// earlier result or error and sets Initialized before StateChanged fires, so handlers see
        /// consistent properties.
        /// </summary>
        private bool TryInitialize(RegistrationRequest originalRequest, RegistrationRequest request) {
            if (originalRequest == null) {
                throw new ArgumentNullException(nameof(originalRequest));
            }
            if (request == null) {
                throw new ArgumentNullException(nameof(request));
            }

            lock (this.stateLock) {

                var canTransition = CanTransitionTo(RegisterState.Initialized);
                if (canTransition) {
                    var state = new RegistrationProcessor(request, this.submitContext);

                    this.activeSession = state;
                    this.OriginalRequest = originalRequest;
                    this.Request = state.Request;
                    this.RequestContext = CreateRequestContext(state.Request);

                    this.Result = null;
                    this.LastError = null;

                    this.Initialized = true;

                    this.State = RegisterState.Initialized;
                }

                return canTransition;
            }
        }

        private bool TryFailInitialize(Exception error) {
            if (error == null) {
                throw new ArgumentNullException(nameof(error));
            }

            lock (this.stateLock) {
                var canTransition = CanTransitionTo(RegisterState.InitializeFailed);
                if (canTransition) {
                    this.LastError = error ?? throw new ArgumentNullException(nameof(error));

                    this.State = RegisterState.InitializeFailed;

                    // Error is raised after StateChanged, while stateLock is still held.
                    RaiseError(new ErrorEventArgs(error));
                }

                return canTransition;
            }
        }

        private bool TryComplete(RegistrationResult result) {
            if (result == null) {
                throw new ArgumentNullException(nameof(result));
            }

            lock (this.stateLock) {

                var canTransition = CanTransitionTo(RegisterState.Processed);
                if (canTransition) {
                    this.Result = result;

                    this.State = RegisterState.Processed;
                }

                return canTransition;
            }
        }

        private bool TryFailProcess(Exception error) {
            if (error == null) {
                throw new ArgumentNullException(nameof(error));
            }

            lock (this.stateLock) {

                var canTransition = CanTransitionTo(RegisterState.ProcessFailed);
                if (canTransition) {
                    this.LastError = error;

                    this.State = RegisterState.ProcessFailed;

                    RaiseError(new ErrorEventArgs(error));
                }

                return canTransition;
            }
        }

        private bool TryFault(Exception error) {
            if (error == null) {
                throw new ArgumentNullException(nameof(error));
            }

            lock (this.stateLock) {

                var canTransition = CanTransitionTo(RegisterState.Faulted);
                if (canTransition) {
                    this.LastError = error;

                    this.State = RegisterState.Faulted;

                    RaiseError(new ErrorEventArgs(error));
                }

                return canTransition;
            }
        }

        /// <summary>
        /// Checks and assigns under one lock so that two callers cannot both make the same move.
        /// </summary>
        private bool TryTransition(RegisterState state) {
            lock (this.stateLock) {
                var actualState = this.State;

                var isValid = IsTransitionAllowed(state, actualState);
                if (isValid) {
                    this.State = state;
                }

                return isValid;
            }
        }

        private bool CanTransitionTo(RegisterState state) {
            lock (this.stateLock) {
                return IsTransitionAllowed(state, this.State);
            }
        }


        /// <summary>
        /// Transition table keyed by the current state. For example, Processing to ProcessFailed
        /// and ProcessFailed back to Processing are allowed, which lets a failed attempt be
        /// repeated. Initialized to Initializing is refused, so an initialized token goes straight
        /// to processing. States without a case, such as Processed, Canceled and Faulted, allow no
        /// move.
        /// </summary>
        private static bool IsTransitionAllowed(RegisterState state, RegisterState actualState) {
            switch (actualState) {
                case RegisterState.Created:
                    return RegisterStateExtensions.IsFinal(state) || state == RegisterState.Initializing || state == RegisterState.Initialized;

                case RegisterState.Initializing:
                    return state == RegisterState.Initialized || state == RegisterState.InitializeFailed || state == RegisterState.Canceled || state == RegisterState.Faulted;

                case RegisterState.InitializeFailed:
                    return RegisterStateExtensions.IsFinal(state) || state == RegisterState.Initializing;

                case RegisterState.Initialized:
                    return RegisterStateExtensions.IsFinal(state) || state == RegisterState.Processing;

                case RegisterState.Processing:
                    return RegisterStateExtensions.IsFinal(state) || state == RegisterState.ProcessFailed;

                case RegisterState.ProcessFailed:
                    return RegisterStateExtensions.IsFinal(state) || state == RegisterState.Processing;

                default:
                    return false;
            }
        }

        private bool IsInState(RegisterState state) {
            lock (this.stateLock) {
                return this.State == state;
            }
        }

        private static void ValidateTransition(RegisterState state, RegisterState actualState) {
            if (!IsTransitionAllowed(state, actualState)) {
                throw new InvalidOperationException($"Invalid state transaction form '{actualState}' to {state}.");
            }
        }


        /// <summary>
        /// Empty hook that runs before StateChanged is raised.
        /// </summary>
        private void OnStateChanged(RegisterState state, RegisterState oldState) {

        }

        private void RaiseStateChanged(RegisterStateChange stateChange) {
            this.StateChanged?.Invoke(this, stateChange);
        }

        private void RaiseError(ErrorEventArgs error) {
            this.Error?.Invoke(this, error);
        }


        /// <summary>
        /// Cancelling before disposing makes any running background step see a token-level cancel;
        /// a second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!this.disposed) {
                if (disposing) {
                    this.cancellationSource.Cancel();
                    this.cancellationSource.Dispose();

                    this.activeSession?.Dispose();
                }

                this.disposed = true;
            }
        }

        public void Dispose() {
            // Do not change this code. Put clean-up code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Only Register and Cancel call this check.
        /// </summary>
        private void ThrowIfDisposed() {
            if (this.disposed) {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        /// <summary>
        /// Only receipt and location requests have a context; any other request type throws
        /// NotImplementedException with a localized message.
        /// </summary>
        private static RegisterTokenRequestContext CreateRequestContext(RegistrationRequest request) {
            if (request is ReceiptRegistrationRequest receiptRequest) {
                return new RegisterTokenRequestContext(receiptRequest);
            }

            if (request is LocationRegistrationRequest locationRequest) {
                return new RegisterTokenRequestContext(locationRequest);
            }

            throw new NotImplementedException(LocalizationResources.DefaultRegistrationHandlerFactory);
        }
    }
}
