/*
 * Runs a background worker that sends the register tokens of an attached queue one at a time, head
 * first, and reports its progress through a state machine and events. ProcessQueueCore starts the
 * worker or re-signals it, Suspend and Dispose stop or end it, and queue change notifications wake
 * it and prune the per-origin send counts. The worker waits for a process request, then for a
 * non-empty queue, then for an Up connection unless forced, and then calls Register on the head
 * token and waits for that token's state change handler to signal. Per-origin send counts enforce
 * MaxRetryCount: an unforced send over the limit suspends processing. All state transitions happen
 * under stateLock, so the state, current item and error events are raised while that lock is held.
 */
using WellaLio.Core.Services;
#nullable enable

namespace Cryptography.Mac.Operations
{
    using App.ValidationRules;
    using Messages;
    using Microsoft.Extensions.Logging;
    using WellaLio;
    using ReceiptMapping;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using Utilities;
    using VatRates;
    using WellaLio.Core.Data;
    using WellaLio.Core.Exceptions;
    using QueueWorkerSession = WellaLio.Application.Services.ProcessQueueThreadContext;

    /// <summary>
    /// attachLock guards the attached queue and IsAttached, stateLock guards state and the current
    /// item, and the pending sends collection is locked on itself.
    /// </summary>
    internal sealed class RegisterQueueProcessor : ProcessFilter, IRegisterTokenQueueProcessorMonitor, IDisposable
    {
        /// <summary>
        /// One entry per origin UUID, counting sends since the last reset; cleared when a worker
        /// starts, when a token reaches Processed and when the retry limit suspends processing, and
        /// pruned on queue Dequeue and Reset notifications.
        /// </summary>
        private readonly ICollection<PendingSend> pendingSends;
        private readonly IInternetConnectivityMonitor connectivityMonitor;
        /// <summary>
        /// Auto-reset and set by every queue change notification; the worker waits on it only after
        /// reporting Completed on an empty queue.
        /// </summary>
        private readonly System.Threading.AutoResetEvent queueChangedEvent;
        /// <summary>
        /// Manual-reset: it stays set while processing is wanted, so the worker keeps taking items
        /// without new requests, and only ResetSignals clears it (on suspend, termination or
        /// error).
        /// </summary>
        private readonly System.Threading.ManualResetEvent processRequestedEvent;
        private readonly object attachLock;
        private readonly object stateLock;
        private QueueWorkerSession? workerSession;
        private Thread? processThread;
        /// <summary>
        /// 1 while a forced run is pending; readers swap it back to 0 with Interlocked.Exchange, so
        /// each request is seen by only one reader.
        /// </summary>
        private volatile int forceProcessing;
        /// <summary>
        /// Wakes the worker out of its wait for connectivity when a forced run is requested.
        /// </summary>
        private readonly System.Threading.ManualResetEvent forceProcessEvent;
        private QueueProcessState state;
        private RegisterTokenQueue? queue;
        private IRegisterToken? currentItem;
        /// <summary>
        /// Null means no retry limit.
        /// </summary>
        private int? maxRetryCount;
        private readonly ILogger<RegisterQueueProcessor> logger;
        private Exception? lastError;
        private bool isAttached;
        private bool isDisposed;
        public event EventHandler<QueueProcessCurrentItemChange>? CurrentItemChanged;
        public event EventHandler<QueueProcessStateChange>? StateChanged;
        public event EventHandler<System.IO.ErrorEventArgs>? Error;

        /// <summary>
        /// Both dependencies are required; all three wait handles start unsignaled and the state
        /// starts at NotProcessing.
        /// </summary>
        private RegisterQueueProcessor (IInternetConnectivityMonitor connectivityMonitor, ILogger<RegisterQueueProcessor> logger)
        {
            this.connectivityMonitor = connectivityMonitor ?? throw new ArgumentNullException (Strings.GetTableString2170 ());
            this.logger = logger ?? throw new ArgumentNullException (Strings.GetTableString317 ());

            stateLock = new object ();
            attachLock = new object ();
            state = QueueProcessState.NotProcessing;
            processRequestedEvent = new System.Threading.ManualResetEvent (false);
            forceProcessEvent = new System.Threading.ManualResetEvent (false);
            queueChangedEvent = new System.Threading.AutoResetEvent (false);
            pendingSends = new Collection<PendingSend> ();
        }

        /// <summary>
        /// The processor is attached from construction on, but no worker thread exists until
        /// ProcessQueue is called.
        /// </summary>
        internal RegisterQueueProcessor (RegisterTokenQueue queue, IInternetConnectivityMonitor connectivityMonitor, ILogger<RegisterQueueProcessor> logger)
            : this (connectivityMonitor, logger)
        {
            Attach (queue);
        }

        internal Thread? ProcessThread => processThread;

        private ILogger<RegisterQueueProcessor> Logger => logger;

        /// <summary>
        /// Zero is allowed and permits only the first send per origin; the value is read once per
        /// item by the worker.
        /// </summary>
        public int? MaxRetryCount
        {
            get
            {
                return maxRetryCount;
            }
            set
            {
                if (value is int and < 0)
                {
                    throw new ArgumentOutOfRangeException (Strings.GetTableString2751 ());
                }

                maxRetryCount = value;
            }
        }

        public Exception? LastError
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

        public IRegisterToken? CurrentItem
        {
            get
            {
                return currentItem;
            }
            // Compares by reference and raises CurrentItemChanged only on a real change, with the
            // new and previous item.
            private set
            {
                IRegisterToken? previousItem = currentItem;

                if (previousItem != value)
                {
                    currentItem = value;

                    OnCurrentItemChanged (new QueueProcessCurrentItemChange (value, previousItem));
                }
            }
        }

        public QueueProcessState State
        {
            get
            {
                ThrowIfDisposed ();

                return state;
            }
            // Only leaving Terminated is rejected. Every caller holds stateLock, so StateChanged
            // handlers, and the CurrentItemChanged or error side effects from ResetStateDetails,
            // run under that lock.
            private set
            {
                QueueProcessState previousState = state;

                if (previousState != value)
                {
                    ValidateStateTransition (value, previousState);

                    state = value;

                    ResetStateDetails (value);
                    OnStateChanged (new QueueProcessStateChange (value, previousState));
                }
            }
        }

        private bool IsAttached
        {
            get
            {
                return isAttached;
            }
            set
            {
                isAttached = value;
            }
        }

        /// <summary>
        /// Detaching first stops any running worker and unsubscribes from a previously attached
        /// queue before the new one is wired up.
        /// </summary>
        private void Attach (RegisterTokenQueue queue)
        {
            if (queue == null)
            {
                throw new ArgumentNullException (Strings.GetTableString1568 ());
            }

            lock (attachLock)
            {
                Detach ();

                this.queue = queue;

                this.queue.QueueChanged += OnQueueChanged;

                IsAttached = true;
            }
        }

        /// <summary>
        /// Calling it when nothing is attached is a no-op. The worker is stopped before the queue
        /// is released, and the unsubscribe happens under the queue's SyncRoot.
        /// </summary>
        private void Detach ()
        {
            lock (attachLock)
            {
                if (!IsAttached)
                {
                    return;
                }

                StopProcessThread ();

                if (queue != null)
                {
                    lock (queue.SyncRoot)
                    {
                        queue.QueueChanged -= OnQueueChanged;

                        queue = null;

                        IsAttached = false;
                    }
                }
            }
        }

        public void ProcessQueue ()
        {
            ProcessQueueCore (false);
        }

        /// <summary>
        /// Not-disposed and not-attached failures are thrown to the caller; failures while
        /// requesting or starting the worker are caught below and turned into the Error state
        /// instead.
        /// </summary>
        public void ProcessQueueCore (Boolean force)
        {
            ThrowIfDisposed ();

            RegisterTokenQueue attachedQueue;

            lock (attachLock)
            {
                if (!IsAttached)
                {
                    throw new InvalidOperationException (Strings.GetTableString2527 ());
                }

                attachedQueue = queue!;
            }

            // The flag and event are set before the state check, so a forced request also reaches
            // a worker that is already running.
            if (force)
            {
                Interlocked.Exchange (ref forceProcessing, 1);

                forceProcessEvent.Set ();
            }

            try
            {
                lock (stateLock)
                {
                    // Setting the request before the early return lets a running worker that just
                    // finished an item keep going without another call.
                    processRequestedEvent.Set ();

                    if (State is QueueProcessState.ProcessRequested or QueueProcessState.Processing)
                    {
                        return;
                    }

                    State = QueueProcessState.ProcessRequested;

                    Logger.LogDebug (Strings.GetTableString2528 ());
                }

                try
                {
                    // A live worker is waiting on processRequestedEvent and will pick up the
                    // request, so no second thread is started.
                    if (processThread?.IsAlive == true)
                    {
                        return;
                    }

                    // Disposes the session of a worker that has already ended before a fresh
                    // session and background thread are created for the attached queue.
                    StopProcessThread ();

                    Logger.LogDebug (Strings.GetTableString2529 ());

                    workerSession = new QueueWorkerSession (attachedQueue);
                    processThread = new Thread (ProcessThreadProc) { Name = Strings.GetTableString2530 (), IsBackground = true };

                    processThread.Start (workerSession);
                }
                catch (Exception)
                {
                    workerSession?.Dispose ();
                    workerSession = null;
                    processThread = null;

                    throw;
                }
            }
            catch (Exception exception)
            {
                // Clears the request and force signals so a later call starts from scratch, then
                // records the failure as the Error state and raises Error.
                lock (stateLock)
                {
                    ResetSignals ();

                    SetError (exception);
                }
            }
        }

        /// <summary>
        /// A no-op when already suspending, suspended or terminated; otherwise it clears the
        /// request signals so the worker blocks at its next wait.
        /// </summary>
        public void Suspend ()
        {
            ThrowIfDisposed ();

            lock (stateLock)
            {
                QueueProcessState previousState = state;

                if (previousState is QueueProcessState.SuspendRequested or QueueProcessState.Suspended or
                        QueueProcessState.Terminated)
                {
                    return;
                }

                State = QueueProcessState.SuspendRequested;

                ResetSignals ();

                Logger.LogDebug (Strings.GetTableString2531 ());

                // With no live worker, or a worker that is idle because it completed or failed,
                // there is no one to finish the handover, so the state moves straight to
                // Suspended.
                if (previousState is QueueProcessState.NotProcessing or QueueProcessState.Completed or
                        QueueProcessState.Error || processThread?.IsAlive != true)
                {
                    State = QueueProcessState.Suspended;
                }
            }
        }

        /// <summary>
        /// Reached only from Dispose. The state becomes Terminated first, so any later transition
        /// throws, then the worker is stopped and the wait handles are disposed last, after the
        /// worker can no longer use them.
        /// </summary>
        private void Terminate ()
        {
            lock (stateLock)
            {
                if (State == QueueProcessState.Terminated)
                {
                    return;
                }

                State = QueueProcessState.Terminated;

                ResetSignals ();
            }

            StopProcessThread ();

            Detach ();

            queueChangedEvent.Dispose ();
            processRequestedEvent.Dispose ();
            forceProcessEvent.Dispose ();
        }

        /// <summary>
        /// Aborting the session wakes the worker's waits on its abort handle; an already disposed
        /// session is tolerated. The thread is then joined, which blocks until the worker loop
        /// exits.
        /// </summary>
        private void StopProcessThread ()
        {
            if (workerSession != null)
            {
                try
                {
                    workerSession.Abort ();
                }
                catch (ObjectDisposedException)
                {
                }

                workerSession.Dispose ();

                workerSession = null;
            }

            // The field is cleared only after a join; a thread that already ended stays referenced
            // until the next start replaces it.
            if (processThread?.IsAlive == true)
            {
                processThread.Join ();

                processThread = null;
            }
        }

        /// <summary>
        /// The session passed at start supplies the queue, the abort handle and the cancellation
        /// token; the loop runs until the session is aborted or an unhandled exception ends it.
        /// </summary>
        private void ProcessThreadProc (Object? state)
        {
            using var completionSignal = new System.Threading.ManualResetEvent (false);

            var session = (QueueWorkerSession)state!;

            // Each new worker starts with empty send counts.
            ClearPendingSends ();

            try
            {
                while (!session.IsAbortRequested)
                {
                    // Declared per iteration, so the handler subscribed in an iteration writes
                    // only that iteration's failure.
                    Exception? failure = null;

                    // Runs on whatever thread raises the token's StateChanged; it records the
                    // outcome and sets completionSignal to release the worker's wait.
                    void OnTokenStateChanged (object? sender, RegisterStateChange change)
                    {
                        var changedToken = (RegisterToken)sender!;

                        Logger.LogDebug (Strings.GetTableString2634 (), changedToken.RequestContext.UUID, changedToken.RequestContext.OriginUUID, change.OldState, change.NewState);

                        if (changedToken.State.IsFinal ())
                        {
                            // Only a successful send clears every send count. Only the finished token
                            // is dequeued; if another one now leads, the worker drops it at the head.
                            if (changedToken.State == RegisterState.Processed)
                            {
                                ClearPendingSends ();
                            }

                            lock (session.Queue.SyncRoot)
                            {
                                if (session.Queue.TryPeek (out var head) && ReferenceEquals (head, changedToken))
                                {
                                    session.Queue.Dequeue ();
                                }
                            }

                            changedToken.StateChanged -= OnTokenStateChanged;

                            Logger.LogDebug (Strings.GetTableString2547 (), changedToken.RequestContext.UUID, changedToken.RequestContext.OriginUUID);

                            completionSignal.Set ();

                            return;
                        }

                        // A failure keeps the token queued; the recorded exception decides below
                        // whether the worker retries or stops with an error.
                        if (change.NewState == RegisterState.ProcessFailed)
                        {
                            failure = changedToken.LastError;

                            changedToken.StateChanged -= OnTokenStateChanged;

                            Logger.LogDebug (changedToken.LastError, Strings.GetTableString2635 (), changedToken.RequestContext.UUID, changedToken.RequestContext.OriginUUID);

                            completionSignal.Set ();
                        }
                    }

                    // A suspend requested while an item was being sent is completed here, at the
                    // top of the next iteration.
                    lock (stateLock)
                    {
                        if (State == QueueProcessState.SuspendRequested)
                        {
                            State = QueueProcessState.Suspended;

                            ResetSignals ();
                        }
                    }

                    Logger.LogDebug (Strings.GetTableString2532 ());

                    // Index 0 is the session abort; continuing re-checks the loop condition, which
                    // then ends the loop.
                    var signaledIndex = WellaLio.Threading.WaitHandleHelper.WaitAny (session.AbortWaitHandle,
                        processRequestedEvent);

                    if (signaledIndex == 0)
                    {
                        Logger.LogDebug (Strings.GetTableString2533 ());

                        continue;
                    }

                    // Consumes a pending force request so it applies to this pass only.
                    bool forced = Interlocked.Exchange (ref forceProcessing, 0) == 1;

                    if (forced)
                    {
                        forceProcessEvent.Reset ();
                    }

                    Logger.LogDebug (Strings.GetTableString2534 ());

                    Int32 queueCount;

                    // Reading the count and resetting the change event under the queue lock means
                    // a change signaled after the empty count was read still wakes the wait below.
                    lock (session.Queue.SyncRoot)
                    {
                        queueCount = session.Queue.Count;

                        if (queueCount == 0)
                        {
                            queueChangedEvent.Reset ();
                        }
                    }

                    Logger.LogDebug (Strings.GetTableString2535 (), queueCount);

                    // On an empty queue the worker reports Completed and sleeps until the queue
                    // changes or the session aborts; processRequestedEvent stays set, so the next
                    // pass runs at once.
                    if (queueCount == 0)
                    {
                        if (!IsSuspendRequested ())
                        {
                            SetCompleted ();

                            Logger.LogDebug (Strings.GetTableString2536 ());

                            signaledIndex = WellaLio.Threading.WaitHandleHelper.WaitAny (session.AbortWaitHandle, queueChangedEvent);

                            Logger.LogDebug (Strings.GetTableString2537 ());
                        }

                        continue;
                    }

                    // Unforced sends wait for the connection to be Up; a force request arriving
                    // meanwhile (index 2) skips the wait.
                    if (!forced)
                    {
                        using var connectedHandle = connectivityMonitor.WaitForConnectionState (InternetConnectionState.Up);

                        Logger.LogDebug (Strings.GetTableString2538 ());

                        signaledIndex = WellaLio.Threading.WaitHandleHelper.WaitAny (session.AbortWaitHandle, connectedHandle, forceProcessEvent);

                        Logger.LogDebug (Strings.GetTableString2539 ());

                        if (signaledIndex == 0)
                        {
                            continue;
                        }
                        else if (signaledIndex == 2)
                        {
                            forced = Interlocked.Exchange (ref forceProcessing, 0) == 1;

                            forceProcessEvent.Reset ();
                        }
                    }

                    if (IsSuspendRequested ())
                    {
                        continue;
                    }

                    RegisterToken token;

                    // The head is only peeked; it leaves the queue when its state change handler
                    // sees a final state, or here if it is already final.
                    lock (session.Queue.SyncRoot)
                    {
                        if (!session.Queue.TryPeek (out token))
                        {
                            continue;
                        }

                        Logger.LogDebug (Strings.GetTableString2540 (), token.RequestContext.UUID, token.RequestContext.OriginUUID);

                        if (token.State.IsFinal ())
                        {
                            Logger.LogDebug (Strings.GetTableString2541 (), token.RequestContext.UUID, token.RequestContext.OriginUUID);

                            session.Queue.Dequeue ();

                            continue;
                        }
                    }

                    if (IsSuspendRequested ())
                    {
                        continue;
                    }

                    // Sets the state to Processing, unless a suspend is pending, and makes the
                    // token the current item.
                    StartProcessingItem (token);

                    failure = null;

                    // The count includes this send. With MaxRetryCount 2, sends 1 to 3 pass (0, 1,
                    // 2 are not over 2) and the fourth gives 3 > 2, so the limit allows one send
                    // plus two retries.
                    var retryLimit = MaxRetryCount;
                    var sendingCount = this.IncrementSendingCount (token.OriginalRequestContext.OriginUUID, 1);

                    if (retryLimit is int maxRetries && ((sendingCount - 1) > maxRetries))
                    {
                        Logger.LogWarning (Strings.GetTableString2542 (), token.RequestContext.OriginUUID, retryLimit);

                        // An unforced run over the limit suspends and clears all counts, so after
                        // the next ProcessQueue each origin starts again from one send.
                        if (!forced)
                        {
                            Logger.LogWarning (Strings.GetTableString2543 ());

                            lock (stateLock)
                            {
                                State = QueueProcessState.Suspended;

                                ResetSignals ();
                            }

                            ClearPendingSends ();

                            continue;
                        }

                        Logger.LogInformation (Strings.GetTableString2544 (), token.RequestContext.OriginUUID);
                    }

                    // Subscribed before Register and reset before it, so a state change raised
                    // during Register still signals this iteration's wait.
                    token.StateChanged += OnTokenStateChanged;

                    completionSignal.Reset ();

                    try
                    {
                        Logger.LogDebug (Strings.GetTableString2545 (), token.RequestContext.UUID, token.RequestContext.OriginUUID);

                        token.Register (session.AbortCancellationToken);

                        Logger.LogDebug (Strings.GetTableString2546 (), token.RequestContext.UUID, token.RequestContext.OriginUUID, token.State);

                        // A token already Processed when Register returns signals completion
                        // directly, so the wait below returns at once.
                        if (token.State == RegisterState.Processed)
                        {
                            Logger.LogDebug (Strings.GetTableString2547 (), token.RequestContext.UUID, token.RequestContext.OriginUUID);

                            completionSignal.Set ();
                        }

                        Logger.LogDebug (Strings.GetTableString2548 (), token.RequestContext.UUID, token.RequestContext.OriginUUID);

                        signaledIndex = WellaLio.Threading.WaitHandleHelper.WaitAny (session.AbortWaitHandle, completionSignal);

                        Logger.LogDebug (Strings.GetTableString2549 (), token.RequestContext.UUID, token.RequestContext.OriginUUID);

                        // On abort the loop condition ends the loop; otherwise a recorded failure
                        // is inspected, and with no failure the current item is cleared.
                        if (signaledIndex == 0)
                        {
                            continue;
                        }
                        else if (failure is not null)
                        {
                            // A registration exception carrying the Other error code is swallowed,
                            // so the loop comes back to the same head token and counts another
                            // send; any other failure ends the worker through the outer catch.
                            if (failure is not GarleLiaRegistrationException { } registrationException || !registrationException.HasGarleLiaErrorCode (GarleLiaErrorCode.Other))
                            {
                                throw failure;
                            }
                        }
                        else
                        {
                            FinishProcessingItem ();
                        }
                    }
                    catch (ObjectDisposedException disposedException) when (StringComparer.Ordinal.Equals (disposedException.ObjectName, token.GetType ().FullName))
                    {
                        // A disposed exception named after the token's own type is treated as the
                        // item being finished rather than as a worker failure.
                        FinishProcessingItem ();
                    }
                    finally
                    {
                        // Unsubscribing in finally keeps a token from signaling into a later
                        // iteration, whichever way this iteration ends.
                        token.StateChanged -= OnTokenStateChanged;
                    }
                }
            }
            catch (Exception exception)
            {
                // Ends the worker; unless the processor was terminated, the failure becomes the
                // Error state and the request signals are cleared, so a new ProcessQueue call
                // starts a fresh worker.
                Logger.LogError (exception, Strings.GetTableString2550 ());

                lock (stateLock)
                {
                    if (State != QueueProcessState.Terminated)
                    {
                        SetError (exception);

                        ResetSignals ();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the state under stateLock, so it sees transitions made by Suspend on another
        /// thread.
        /// </summary>
        private bool IsSuspendRequested ()
        {
            lock (stateLock)
            {
                return State == QueueProcessState.SuspendRequested;
            }
        }

        private void ClearPendingSends ()
        {
            lock (pendingSends)
            {
                pendingSends.Clear ();

                Logger.LogDebug (Strings.GetTableString2551 ());
            }
        }

        /// <summary>
        /// Clears both the request and the force signals; callers hold stateLock so this pairs with
        /// their state change.
        /// </summary>
        private void ResetSignals ()
        {
            processRequestedEvent.Reset ();

            _ = Interlocked.Exchange (ref forceProcessing, 0);

            forceProcessEvent.Reset ();
        }

        /// <summary>
        /// Removes the single entry for the origin, if any; an unknown origin is ignored.
        /// </summary>
        private void RemovePendingSend (Guid originUuid)
        {
            lock (pendingSends)
            {
                var pendingSend = pendingSends.FirstOrDefault (item => item.OriginUUID == originUuid);

                if (pendingSend != null)
                {
                    _ = pendingSends.Remove (pendingSend);

                    Logger.LogDebug (Strings.GetTableString2552 (), originUuid);
                }
            }
        }

        /// <summary>
        /// The increment must be positive. A first call for an origin creates an entry at 0 and
        /// returns 1; each later call returns the running total.
        /// </summary>
        internal int IncrementSendingCount (Guid originUuid, Int32 increment = 1)
        {
            if (increment <= 0)
            {
                throw new ArgumentOutOfRangeException (Strings.GetTableString2553 (), increment, null);
            }

            int sendingCount;

            lock (pendingSends)
            {
                var pendingSend = pendingSends.FirstOrDefault (item => item.OriginUUID == originUuid);

                if (pendingSend == null)
                {
                    pendingSend = new PendingSend (originUuid);

                    pendingSends.Add (pendingSend);
                }

                pendingSend.SendingCount = sendingCount = pendingSend.SendingCount + increment;
            }

            return sendingCount;
        }

        /// <summary>
        /// Dequeue notifications drop the counts of the dequeued origins; a Reset drops counts for
        /// origins no longer present in the queue.
        /// </summary>
        private void OnQueueChanged (
            Object sender,
            NotifyQueueChangedEventArgs e)
        {
            if (e.Action == NotifyQueueChangedAction.Dequeue)
            {
                e.Items.Cast<RegisterToken> ().Select (token => token.OriginalRequestContext.OriginUUID)
                    .ForEach (RemovePendingSend);
            }
            else if (e.Action == NotifyQueueChangedAction.Reset)
            {
                // The queue lock is taken before the count lock, and the matches are copied with
                // ToList first, because RemovePendingSend removes from the collection being
                // filtered.
                lock (queue!.SyncRoot)
                {
                    lock (pendingSends)
                    {
                        pendingSends.Where (pendingSend => !queue.Any (token => token.OriginalRequestContext.OriginUUID == pendingSend.OriginUUID))
                            .ToList ()
                            .ForEach (pendingSend => RemovePendingSend (pendingSend.OriginUUID));
                    }
                }
            }

            // Wakes a worker sleeping after Completed.
            queueChangedEvent.Set ();

            // While processing is wanted, a thread-pool call to ProcessQueue moves a Completed
            // state back to ProcessRequested; a live worker makes that call return without
            // starting a thread.
            if (processRequestedEvent.IsSet ())
            {
                _ = ThreadPool.QueueUserWorkItem (OnQueueChangedCallback);
            }
        }

        /// <summary>
        /// Terminated is the only state that cannot be left; the message names both states.
        /// </summary>
        private static void ValidateStateTransition (QueueProcessState newState, QueueProcessState oldState)
        {
            if (oldState == QueueProcessState.Terminated)
            {
                throw new InvalidOperationException (
                    $"{Strings.GetTableString2554 ()}{oldState}{Strings.GetTableString386 ()}{newState}{Strings.GetTableString63 ()}");
            }
        }

        /// <summary>
        /// A null item is rejected so a started item always has a current item.
        /// </summary>
        private void StartProcessingItem (IRegisterToken? item)
        {
            if (item is null)
            {
                throw new ArgumentNullException (Strings.GetTableString2555 ());
            }

            SetProcessingItem (item);
        }

        private void FinishProcessingItem ()
        {
            SetProcessingItem (null);
        }

        private void SetProcessingItem (IRegisterToken? item)
        {
            lock (stateLock)
            {
                // FinishProcessingItem also goes through here, so finishing an item leaves the
                // state at Processing with no current item, unless a suspend was requested.
                if (State != QueueProcessState.SuspendRequested)
                {
                    State = QueueProcessState.Processing;
                }
                CurrentItem = item;
            }
        }

        /// <summary>
        /// Reported by the worker when it finds the queue empty.
        /// </summary>
        private void SetCompleted ()
        {
            lock (stateLock)
            {
                State = QueueProcessState.Completed;
            }
        }

        /// <summary>
        /// LastError is set before the state changes, so it survives ResetStateDetails, and Error
        /// is raised even when the state was already Error.
        /// </summary>
        private void SetError (Exception exception)
        {
            lock (stateLock)
            {
                LastError = exception;

                State = QueueProcessState.Error;

                OnError (new System.IO.ErrorEventArgs (exception));
            }
        }

        /// <summary>
        /// LastError survives only in Error; CurrentItem survives only in Processing and Error, so
        /// a failed item stays visible.
        /// </summary>
        private void ResetStateDetails (QueueProcessState newState)
        {
            if (newState != QueueProcessState.Error) LastError = null;
            if (newState is not (QueueProcessState.Processing or QueueProcessState.Error)) CurrentItem = null;
        }

        private void OnStateChanged (QueueProcessStateChange change)
        {
            StateChanged?.Invoke (this, change);
        }

        private void OnError (System.IO.ErrorEventArgs e)
        {
            Error?.Invoke (this, e);
        }

        private void OnCurrentItemChanged (QueueProcessCurrentItemChange change)
        {
            CurrentItemChanged?.Invoke (this, change);
        }

        /// <summary>
        /// Guards public entry points; the State getter also calls it, so state cannot be read
        /// after disposal.
        /// </summary>
        private void ThrowIfDisposed ()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException (GetType ().AssemblyQualifiedName);
            }
        }

        /// <summary>
        /// Termination runs once; isDisposed is set only afterwards, so Terminate can still read
        /// State.
        /// </summary>
        private void Dispose (Boolean disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    Terminate ();
                }

                isDisposed = true;
            }
        }

        public void Dispose ()
        {
            Dispose (true);
        }

        /// <summary>
        /// Runs on a thread-pool thread; exceptions are swallowed because an unhandled one there
        /// would end the process.
        /// </summary>
        private void OnQueueChangedCallback (Object? state)
        {
            if (isDisposed)
            {
                return;
            }

            try
            {
                ProcessQueue ();
            }
            catch { }
        }

        /// <summary>
        /// Holds the send count for one origin UUID; the count is only changed under the pending
        /// sends lock.
        /// </summary>
        private sealed class PendingSend
        {
            private readonly Guid originUuid;
            private int sendingCount;

            public PendingSend (Guid originUuid)
            {
                this.originUuid = originUuid;
                SendingCount = 0;
            }

            public Guid OriginUUID
            {
                get
                {
                    return originUuid;
                }
            }

            public int SendingCount
            {
                get
                {
                    return sendingCount;
                }

                set
                {
                    sendingCount = value;
                }
            }
        }
    }
}
