/*
 * Runs one background worker thread that drains an attached RegisterTokenQueue, registering the
 * head token once the internet is online and dequeuing it when it finishes. Queue changes and
 * Process() wake the worker through two wait handles, and RequestProcessQueue starts a new worker
 * when none is alive or the last one ended in Error. Per-origin sending counts pause the worker
 * when one request fails more often than MaxRetryCount allows, until Process() is called again.
 * State, current item and error changes are raised as events on whichever thread makes them,
 * usually the worker; a queue must be attached before processing is requested, and Dispose
 * terminates for good.
 */
namespace WellaLio.Application.Services
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Microsoft.Extensions.Logging;
    using WellaLio.Application.Domain;
    using WellaLio.Core;
    using WellaLio.Core.Data;
    using WellaLio.Core.Exceptions;
    using WellaLio.Core.Extensions;
    using WellaLio.Core.Helpers;
    using WellaLio.Core.Services;

    public sealed class RegisterTokenQueueProcessor : IRegisterTokenQueueProcessor, IRegisterTokenQueueProcessorMonitor, IDisposable
    {
        /// <summary>
        /// Attempt counts keyed by request origin UUID; the collection itself is the lock for every
        /// read and write, because the worker and queue event handlers both touch it.
        /// </summary>
        private readonly ICollection<RegisterTokenSendingCount> registerTokenSendingCountCollection;
        private readonly IInternetConnectivityMonitor internetConnectivityMonitor;
        /// <summary>
        /// Set by QueueChanged so an idle worker waiting on an empty queue wakes up; auto-reset, so
        /// each queue change wakes it once.
        /// </summary>
        private readonly AutoResetEvent queueChangedSignal;
        /// <summary>
        /// Set by Process() and reset by the worker at the top of each loop pass, so only a
        /// Process() call after that point wakes a wait or resumes a paused retry.
        /// </summary>
        private readonly ManualResetEvent processSignal;
        private readonly object attachLock;
        private readonly object stateLock;

        private ProcessQueueThreadContext processThreadContext;
        private Thread processThread;

        private QueueProcessState state;
        private RegisterTokenQueue queue;
        private IRegisterToken currentItem;
        /// <summary>
        /// Null means no retry limit; a value N lets one origin be sent N + 1 times before the
        /// worker pauses.
        /// </summary>
        private int? maxRetryCount;
        private bool disposedValue = false;

        public event EventHandler<QueueProcessCurrentItemChange> CurrentItemChanged;
        public event EventHandler<QueueProcessStateChange> StateChanged;
        public event EventHandler<ErrorEventArgs> Error;

        internal RegisterTokenQueueProcessor(IInternetConnectivityMonitor internetConnectivityMonitor, ILogger logger)
        {
            this.internetConnectivityMonitor = internetConnectivityMonitor ?? throw new ArgumentNullException(nameof(internetConnectivityMonitor));
            this.Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.stateLock = new object();
            this.attachLock = new object();
            this.processSignal = new ManualResetEvent(initialState: false);
            this.queueChangedSignal = new AutoResetEvent(initialState: false);
            this.registerTokenSendingCountCollection = new Collection<RegisterTokenSendingCount>();
        }

        internal RegisterTokenQueueProcessor(RegisterTokenQueue queue, IInternetConnectivityMonitor internetConnectivityMonitor, ILogger logger)
            : this(internetConnectivityMonitor, logger)
        {
            this.Attach(queue);
        }

        private ILogger Logger { get; }

        /// <summary>
        /// Negative values throw; the worker reads this once per item, so a change applies from the
        /// next item. With 3, attempts 1 to 4 proceed and the fifth pauses the worker.
        /// </summary>
        public int? MaxRetryCount
        {
            get => this.maxRetryCount;
            set
            {
                if (value.HasValue && value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                this.maxRetryCount = value;
            }
        }

        public Exception LastError { get; private set; }

        /// <summary>
        /// Raises CurrentItemChanged only when the reference actually changes, so setting the same
        /// item again is silent.
        /// </summary>
        public IRegisterToken CurrentItem
        {
            get => this.currentItem;
            private set
            {
                var oldValue = this.currentItem;

                if (oldValue != value)
                {
                    this.currentItem = value;
                    this.RaiseCurrentItemChanged(new QueueProcessCurrentItemChange(value, oldValue));
                }
            }
        }

        public QueueProcessState State
        {
            get
            {
                this.ThrowIfDisposed();
                return this.state;
            }

            // Order matters: validation rejects leaving Terminated, OnStateChange may clear
            // LastError and CurrentItem (raising CurrentItemChanged first), and StateChanged is
            // raised last.
            private set
            {
                var oldState = this.state;
                if (oldState != value)
                {
                    ValidateStateChange(value, oldState);

                    this.state = value;
                    this.OnStateChange(value);
                    this.RaiseStateChange(new QueueProcessStateChange(value, oldState));
                }
            }
        }

        private bool IsAttached { get; set; }

        /// <summary>
        /// Detaching first stops any worker on a previous queue and drops its subscription, so only
        /// one queue ever feeds this processor.
        /// </summary>
        private void Attach(RegisterTokenQueue queue)
        {
            if (queue == null)
            {
                throw new ArgumentNullException(nameof(queue));
            }

            lock (this.attachLock)
            {
                Detach();

                this.queue = queue;
                this.queue.QueueChanged += this.QueueChanged;
                this.IsAttached = true;
            }
        }

        private void Detach()
        {
            lock (this.attachLock)
            {
                if (!this.IsAttached)
                {
                    return;
                }

                // The worker is stopped before unsubscribing so it cannot keep reading a queue
                // this processor no longer owns.
                this.AbortAndJoinProcessThread();

                if (this.queue != null)
                {
                    // The queue's SyncRoot is taken so the unsubscribe cannot interleave with the
                    // queue raising QueueChanged under that lock.
                    lock (this.queue.SyncRoot)
                    {
                        this.queue.QueueChanged -= this.QueueChanged;
                        this.queue = null;
                        this.IsAttached = false;
                    }
                }
            }
        }

        /// <summary>
        /// Setting the signal before requesting processing lets an already running worker leave its
        /// idle, connectivity or retry-pause wait; if no worker is alive, one is started.
        /// </summary>
        public void Process()
        {
            this.processSignal.Set();
            this.RequestProcessQueue();
        }

        /// <summary>
        /// The state check and change share stateLock so a second call returns early; Terminated is
        /// set before detaching so the worker's catch does not overwrite it with Error, and the
        /// wait handles are disposed only after the worker is joined.
        /// </summary>
        private void Terminate()
        {
            lock (this.stateLock)
            {
                if (this.State == QueueProcessState.Terminated)
                {
                    return;
                }

                this.State = QueueProcessState.Terminated;
            }

            this.Detach();
            this.AbortAndJoinProcessThread();
            this.queueChangedSignal.Dispose();
            this.processSignal.Dispose();
        }

        private void RequestProcessQueue()
        {
            this.ThrowIfDisposed();

            // A request raised on the worker thread itself needs no new worker. The running loop
            // already picks up the change, and it must not wait on a lock held by a caller
            // joining it.
            if (Thread.CurrentThread == this.processThread)
            {
                return;
            }

            // A missing queue throws to the caller; this check sits outside the try, unlike thread
            // start failures below, which end in the Error state without propagating.
            lock (this.attachLock)
            {
                if (!this.IsAttached)
                {
                    throw new InvalidOperationException("Queue is not attached.");
                }
            }

            try
            {
                lock (this.stateLock)
                {
                    // A live worker in Idle, Starting or Processing already serves the request; in
                    // Error, or when the worker has exited, the old one is joined and a fresh one
                    // started.
                    if (this.State == QueueProcessState.Idle ||
                        this.State == QueueProcessState.Starting ||
                        this.State == QueueProcessState.Processing)
                    {
                        if (this.processThread?.IsAlive ?? false)
                        {
                            return;
                        }
                    }

                    this.AbortAndJoinProcessThread();

                    try
                    {
                        this.State = QueueProcessState.Starting;
                        // Each worker gets its own context holding the queue reference and abort
                        // handles, so aborting one worker cannot affect a later one.
                        this.processThreadContext = new ProcessQueueThreadContext(this.queue);
                        this.processThread = new Thread(this.ProcessQueue);
                        this.processThread.Start(this.processThreadContext);
                    }
                    catch (Exception e)
                    {
                        this.processThreadContext = null;
                        this.processThread = null;
                        this.SetErrorState(e);
                        throw e;
                    }
                }
            }
            catch (Exception e)
            {
                this.SetErrorState(e);
            }
        }

        /// <summary>
        /// Asks the worker to stop through its context first, so Join returns once the worker sees
        /// the abort handle or token instead of blocking on a wait.
        /// </summary>
        private void AbortAndJoinProcessThread()
        {
            if (this.processThreadContext != null)
            {
                this.processThreadContext.Abort();
                this.processThreadContext = null;
            }

            if (this.processThread?.IsAlive ?? false)
            {
                this.processThread.Join();
                this.processThread = null;
            }
        }

        /// <summary>
        /// Worker body: each pass resets the process signal, idles on an empty queue, waits for
        /// connectivity, dequeues finished items, enforces the retry limit, then registers the head
        /// item and waits for its outcome.
        /// </summary>
        private void ProcessQueue(object param)
        {
            try
            {
                var context = (ProcessQueueThreadContext)param;

                this.State = QueueProcessState.Processing;
                // A fresh worker starts every origin from zero attempts, so a restart after Error
                // or Process() is not paused by old counts.
                this.ResetAllSendingCounts();

                while (!context.IsAbortRequested)
                {
                    // Wait for process signal
                    var item = (IRegisterControlToken)null;
                    this.processSignal.Reset();

                    var queueCount = 0;
                    // Only the count is read under the lock; the queue is checked again below
                    // because it may empty before the item is peeked.
                    lock (context.Queue.SyncRoot)
                    {
                        queueCount = context.Queue.Count;
                    }

                    if (queueCount == 0)
                    {
                        this.SetIdleState();
                        // Index 0 is abort, 1 is Process(), 2 is a queue change; whichever fires,
                        // the loop re-evaluates from the top.
                        WaitHandleHelper.WaitAny(context.AbortWaitHandle, this.processSignal, this.queueChangedSignal);
                        continue;
                    }

                    // Wait for internet connection restore
                    var internetConnectionlWaitHandle = this.internetConnectivityMonitor.GetStateWaitHandle(InternetConnectionState.Online);
                    var waitHandleResult = WaitHandleHelper.WaitAny(context.AbortWaitHandle, this.processSignal, internetConnectionlWaitHandle);

                    // Results 0 and 1 are abort and Process(); looping back re-checks abort and
                    // then waits for connectivity again, so Process() never skips the online
                    // check.
                    if (waitHandleResult < 2)
                    {
                        // Abort or process is requested
                        continue;
                    }

                    lock (context.Queue.SyncRoot)
                    {
                        if (context.Queue.Count == 0)
                        {
                            continue;
                        }

                        item = context.Queue.Peek();
                    }

                    // An item already finished, for example one registered elsewhere, is dropped
                    // from the queue without another send.
                    if (item.State.IsFinished())
                    {
                        lock (context.Queue.SyncRoot)
                        {
                            context.Queue.Dequeue();
                        }

                        continue;
                    }

                    this.SetStartProcessingState(item);

                    // Created signaled and reset only after the handler is subscribed below, so a
                    // state change between these steps is not lost.
                    var itemProcessCompleted = new ManualResetEvent(initialState: true);
                    Exception itemProcessError = null;

                    var maxRetryCount = this.MaxRetryCount;
                    // The count rises before the check, so the first attempt yields 1; with
                    // MaxRetryCount 2, the fourth attempt gives 4 > 3 and pauses.
                    var sendingCount = this.IncrementSendingCount(item.OriginalRequestContext.OriginUUID);
                    if (maxRetryCount.HasValue && sendingCount > maxRetryCount + 1)
                    {
                        this.Logger.LogWarning("Spracovávač fronty bol pozastavený. Požiadavka '{RequestOriginUUID}' prekročila maximálny počet zlyhaných pokusov: {MaxRetryCount}.", item.OriginalRequestContext.OriginUUID, maxRetryCount);

                        // The pause ends only on abort or Process(); Process() clears every count
                        // and this same item is then sent, now counted from zero.
                        var waitResult = WaitHandleHelper.WaitAny(context.AbortWaitHandle, this.processSignal);
                        if (waitResult == 0)
                        {
                            continue;
                        }
                        else
                        {
                            this.ResetAllSendingCounts();
                        }
                    }

                    // Runs on whichever thread raises the item's StateChanged; it unsubscribes
                    // itself so one item's outcome completes its wait only once.
                    void itemStateChangeHandler(object o, RegisterStateChange stateChange)
                    {
                        if (item.State.IsFinished())
                        {
                            if (item.State == RegisterState.Success)
                            {
                                // A success clears all counts, so earlier failures of other
                                // origins no longer bring them closer to the pause.
                                this.ResetAllSendingCounts();
                            }

                            lock (context.Queue.SyncRoot)
                            {
                                context.Queue.Dequeue();
                            }

                            item.StateChanged -= itemStateChangeHandler;
                            itemProcessCompleted?.Set();
                        }
                        else if (stateChange.NewState == RegisterState.Error)
                        {
                            itemProcessError = item.LastError;
                            item.StateChanged -= itemStateChangeHandler;
                            itemProcessCompleted?.Set();
                        }
                    }

                    item.StateChanged += itemStateChangeHandler;
                    itemProcessCompleted.Reset();

                    try
                    {
                        item.Register(context.AbortCancellationToken);

                        // Register may finish synchronously before the handler sees a change, so a
                        // success already set here completes the wait directly.
                        if (item.State == RegisterState.Success)
                        {
                            itemProcessCompleted.Set();
                        }

                        waitHandleResult = WaitHandleHelper.WaitAny(context.AbortWaitHandle, itemProcessCompleted);
                        if (waitHandleResult == 0)
                        {
                            continue;
                        }

                        // Only registration exceptions end the worker: rethrown to the catch
                        // below, they put the processor in Error; other errors just loop and retry
                        // the item.
                        if (itemProcessError != null && itemProcessError is GarleLiaRegistrationException registrationException)
                        {
                            throw itemProcessError;
                        }

                        // Clears CurrentItem but stays in Processing for the next pass.
                        this.TrySetFinishProcessingState();
                    }
                    finally
                    {
                        // Unsubscribes on every exit, including abort and rethrow, so a stale
                        // handler never dequeues items for a later pass.
                        item.StateChanged -= itemStateChangeHandler;
                    }
                }
            }
            catch (Exception e)
            {
                // After Terminate the state is final and changing it would throw, so errors from a
                // worker being shut down are ignored.
                if (this.State != QueueProcessState.Terminated)
                {
                    this.SetErrorState(e);
                }
            }
        }

        private void ResetAllSendingCounts()
        {
            lock (this.registerTokenSendingCountCollection)
            {
                this.registerTokenSendingCountCollection.Clear();
            }
        }

        private void ResetSendingCount(Guid originUuid)
        {
            lock (this.registerTokenSendingCountCollection)
            {
                var item = this.registerTokenSendingCountCollection.FirstOrDefault(i => i.OriginUUID == originUuid);
                if (item != null)
                {
                    this.registerTokenSendingCountCollection.Remove(item);
                }
            }
        }

        /// <summary>
        /// Returns the count after incrementing, creating the entry on the first attempt, so a new
        /// origin yields 1.
        /// </summary>
        private int IncrementSendingCount(Guid originUuid)
        {
            var sendingCount = 0;

            lock (this.registerTokenSendingCountCollection)
            {
                var item = this.registerTokenSendingCountCollection.FirstOrDefault(i => i.OriginUUID == originUuid);
                if (item == null)
                {
                    item = new RegisterTokenSendingCount(originUuid);
                    this.registerTokenSendingCountCollection.Add(item);
                }

                sendingCount = ++item.SendingCount;
            }

            return sendingCount;
        }

        private void QueueChanged(object sender, NotifyQueueChangedEventArgs e)
        {
            if (e.Action == NotifyQueueChangedAction.Add)
            {
                // Newly added items start from zero, so re-queuing an origin that hit the limit
                // lets it be sent again.
                e.Items.Cast<RegisterToken>().Select(i => i.OriginalRequestContext.OriginUUID).ForEach(this.ResetSendingCount);
            }
            else if (e.Action == NotifyQueueChangedAction.Remove)
            {
                // Locks the queue before the counts, the same order used elsewhere, then drops
                // counts for origins no longer queued; ToList is needed because ResetSendingCount
                // removes from the collection being enumerated, and Monitor locks are re-entrant
                // so its nested lock does not block.
                lock (this.queue.SyncRoot)
                {
                    lock (this.registerTokenSendingCountCollection)
                    {
                        this.registerTokenSendingCountCollection.Where(i => !this.queue.Any(j => j.OriginalRequestContext.OriginUUID == i.OriginUUID)).ToList().ForEach(i =>
                        {
                            this.ResetSendingCount(i.OriginUUID);
                        });
                    }
                }
            }

            // Wakes an idle worker, then starts one if none is alive; on the worker thread
            // RequestProcessQueue returns at once.
            this.queueChangedSignal.Set();
            this.RequestProcessQueue();
        }

        /// <summary>
        /// Terminated is the only final state; every other change is allowed, including Error back
        /// to Starting.
        /// </summary>
        private static void ValidateStateChange(QueueProcessState newState, QueueProcessState oldState)
        {
            if (oldState == QueueProcessState.Terminated)
            {
                throw new InvalidOperationException(string.Format("Unable change state from '{0}' to '{1}'.", oldState, newState));
            }
        }

        private void SetStartProcessingState(IRegisterToken currentItem)
        {
            if (currentItem == null)
            {
                throw new ArgumentNullException(nameof(currentItem));
            }

            this.SetProcessingState(currentItem);
        }

        /// <summary>
        /// Leaves the state at Processing and only clears the current item between items.
        /// </summary>
        private void TrySetFinishProcessingState()
        {
            this.SetProcessingState(null);
        }

        private void SetProcessingState(IRegisterToken currentItem)
        {
            lock (this.stateLock)
            {
                this.State = QueueProcessState.Processing;
                this.CurrentItem = currentItem;
            }
        }

        private void SetIdleState()
        {
            lock (this.stateLock)
            {
                this.State = QueueProcessState.Idle;
            }
        }

        /// <summary>
        /// LastError is assigned before the state so OnStateChange, which keeps it for Error, does
        /// not clear it; Error is raised after StateChanged while still holding stateLock.
        /// </summary>
        private void SetErrorState(Exception error)
        {
            lock (this.stateLock)
            {
                this.LastError = error;
                this.State = QueueProcessState.Error;
                this.RaiseError(new ErrorEventArgs(error));
            }
        }

        /// <summary>
        /// Error keeps the last error and the failing item visible; Idle, Starting and Terminated
        /// clear both, Processing clears only the error.
        /// </summary>
        private void OnStateChange(QueueProcessState newState)
        {
            if (newState != QueueProcessState.Error)
            {
                this.LastError = null;
            }

            if (newState != QueueProcessState.Processing && newState != QueueProcessState.Error)
            {
                this.CurrentItem = null;
            }
        }

        private void RaiseStateChange(QueueProcessStateChange change)
        {
            this.StateChanged?.Invoke(this, change);
        }

        private void RaiseError(ErrorEventArgs args)
        {
            this.Error?.Invoke(this, args);
        }

        private void RaiseCurrentItemChanged(QueueProcessCurrentItemChange change)
        {
            this.CurrentItemChanged?.Invoke(this, change);
        }

        private void ThrowIfDisposed()
        {
            if (this.disposedValue)
            {
                // The assembly-qualified type name is used as the disposed object name.
                throw new ObjectDisposedException(this.GetType().AssemblyQualifiedName);
            }
        }

        /// <summary>
        /// disposedValue is set only after Terminate, because Terminate reads State, whose getter
        /// throws once disposed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.Terminate();
                }

                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
