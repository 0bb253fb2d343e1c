/*
 * Runs a priority queue of register tokens on one background worker thread. Process starts or
 * wakes the worker, Suspend asks it to stop between items, and Dispose terminates it and unhooks
 * the queue. The worker waits for the process signal, idles on an empty queue until the queue
 * reports a change, and waits for internet connectivity. It then peeks the head item, calls
 * Register on it and blocks until the item's state events report it finished or failed. State
 * changes go only through the State setter under stateLock, and per-origin send counts suspend
 * processing once MaxRetryCount is exceeded.
 */
using Microsoft.Extensions.Logging;
using WellaLio.Application.Domain;
using WellaLio.Core;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Extensions;
using WellaLio.Core.Helpers;
using WellaLio.Core.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace WellaLio.Application.Services {

   /// <summary>
   /// Events are raised on whichever thread changes the state, which may be the worker thread or a
   /// caller of Process, Suspend or Dispose.
   /// </summary>
   public sealed class RegisterTokenQueueProcessor : IRegisterTokenQueueProcessor, IRegisterTokenQueueProcessorMonitor, IDisposable {

      /// <summary>
      /// Attempt counts keyed by origin UUID. The worker, token state handlers and QueueChanged all
      /// touch it, so it is guarded by locking the collection itself.
      /// </summary>
      private readonly ICollection<RegisterTokenSendingCount> registerTokenSendingCountCollection;
      private readonly IInternetConnectivityMonitor internetConnectivityMonitor;
      /// <summary>
      /// Auto-reset, so one queue change wakes the idle worker once. The worker clears it under the
      /// queue lock whenever it finds the queue empty.
      /// </summary>
      private readonly AutoResetEvent queueChangedSignal;
      /// <summary>
      /// Manual-reset: while set, the worker passes its wait on every loop pass. Suspend and
      /// SetSuspendedState reset it to park the worker.
      /// </summary>
      private readonly ManualResetEvent processSignal;
      /// <summary>
      /// attachLock guards queue and IsAttached. stateLock makes each read-check-set of state
      /// atomic.
      /// </summary>
      private readonly object attachLock;
      private readonly object stateLock;

      private ProcessQueueThreadContext processThreadContext;
      private Thread processThread;
      private QueueProcessState state;
      private RegisterTokenPriorityQueue queue;
      private IRegisterToken currentItem;
      private int? maxRetryCount;
      private bool disposedValue;

      public event EventHandler<QueueProcessCurrentItemChange> CurrentItemChanged;
      public event EventHandler<QueueProcessStateChange> StateChanged;
      public event EventHandler<System.IO.ErrorEventArgs> Error;

      private RegisterTokenQueueProcessor(
         IInternetConnectivityMonitor internetConnectivityMonitor,
         ILogger<RegisterTokenQueueProcessor> logger) {

         this.internetConnectivityMonitor = internetConnectivityMonitor ?? throw new ArgumentNullException(nameof(internetConnectivityMonitor));
         Logger = logger ?? throw new ArgumentNullException(nameof(logger));

         stateLock = new object();
         attachLock = new object();
         state = QueueProcessState.Created;
         processSignal = new ManualResetEvent(false);
         queueChangedSignal = new AutoResetEvent(false);
         registerTokenSendingCountCollection = new Collection<RegisterTokenSendingCount>();
      }

      internal RegisterTokenQueueProcessor(
         RegisterTokenPriorityQueue queue,
         IInternetConnectivityMonitor internetConnectivityMonitor,
         ILogger<RegisterTokenQueueProcessor> logger) : this(internetConnectivityMonitor, logger) {

         Attach(queue);
      }

      private ILogger<RegisterTokenQueueProcessor> Logger { get; }

      /// <summary>
      /// Null means no limit. The value counts retries, so an item may be sent MaxRetryCount + 1
      /// times, and zero allows a single send.
      /// </summary>
      public int? MaxRetryCount {
         get {
            return maxRetryCount;
         }
         set {
            if (value is int v && v < 0) { throw new ArgumentOutOfRangeException(nameof(value)); }

            maxRetryCount = value;
         }
      }

      public Exception LastError { get; private set; }

      public IRegisterToken CurrentItem {
         get {
            return currentItem;
         }

         private set {
            var oldValue = currentItem;
            // Reference comparison, so assigning the same token again raises no event.
            if (oldValue != value) {
               currentItem = value;
               RaiseCurrentItemChanged(new QueueProcessCurrentItemChange(value, oldValue));
            }
         }
      }

      public QueueProcessState State {
         get {
            ThrowIfDisposed();

            return state;
         }

         private set {
            var oldValue = state;
            if (oldValue != value) {
               // Setting the same state is a no-op that raises nothing. OnStateChange runs before
               // StateChanged, so a CurrentItemChanged caused by leaving Processing reaches
               // subscribers first.
               ValidateStateChange(value, oldValue);

               state = value;
               OnStateChange(value);
               RaiseStateChange(new QueueProcessStateChange(value, oldValue));
            }
         }
      }

      private bool IsAttached { get; set; }

      /// <summary>
      /// Detaches any earlier queue first, which also stops its worker thread, so at most one queue
      /// is hooked up.
      /// </summary>
      private void Attach(RegisterTokenPriorityQueue queue) {

         if (queue is null) { throw new ArgumentNullException(nameof(queue)); }

         lock (attachLock) {
            Detach();

            this.queue = queue;
            this.queue.QueueChanged += QueueChanged;
            IsAttached = true;
         }
      }

      private void Detach() {

         lock (attachLock) {
            if (!IsAttached) { return; }

            AbortAndJoinProcessThread();

            if (queue is not null) {
               // Unhooking under the queue's own lock keeps the handler removal from interleaving
               // with code that holds SyncRoot.
               lock (queue.SyncRoot) {

                  queue.QueueChanged -= QueueChanged;
                  queue = null;
                  IsAttached = false;
               }
            }
         }
      }

      /// <summary>
      /// Failures in the state change or thread start are not thrown to the caller; they end in the
      /// Error state with LastError set and Error raised. A disposed processor or a detached queue
      /// still throws.
      /// </summary>
      public void Process() {

         ThrowIfDisposed();

         lock (attachLock) {
            if (!IsAttached) {
               throw new InvalidOperationException("Queue is not attached.");
            }
         }

         try {

            lock (stateLock) {

               // Already requested or running: the live worker will see the set signal, so nothing
               // more is needed.
               switch (State) {
                  case QueueProcessState.Process:
                  case QueueProcessState.Processing:
                  return;
               }

               State = QueueProcessState.Process;

               Logger.LogDebug("Spracovávač fronty vydal pokyn na spracovanie fronty.");

               // Set before the thread check, so an existing worker parked in its wait wakes at
               // once.
               processSignal.Set();
            }

            try {

               // A worker that has exited, for example after an error, is replaced by a new thread
               // with a fresh context over the current queue.
               if (processThread?.IsAlive != true) {

                  AbortAndJoinProcessThread();

                  Logger.LogDebug("Spracovávač fronty vytvára vlákno na spracovanie fronty.");

                  processThreadContext = new ProcessQueueThreadContext(queue);
                  processThread = new Thread(ProcessQueue) { Name = GetType().Name };

                  processThread.Start(processThreadContext);
               }
            } catch (Exception e) {

               processThreadContext = null;
               processThread = null;

               SetErrorState(e);

               throw;
            }
         } catch (Exception e) {

            SetErrorState(e);
         }

      }

      /// <summary>
      /// Only requests the stop; an item already being registered is not interrupted.
      /// </summary>
      public void Suspend() {
         ThrowIfDisposed();

         lock (stateLock) {

            var currentState = state;

            switch (currentState) {
               case QueueProcessState.Suspend:
               case QueueProcessState.Suspended:
               case QueueProcessState.Terminated:
               return;
            }

            State = QueueProcessState.Suspend;

            Logger.LogDebug("Spracovávač fronty vydal pokyn na ukončenie spracovania fronty.");

            processSignal.Reset();

            // From Created, Proccessed or Error no item is in flight, so Suspended is reached at
            // once. Otherwise a live worker moves Suspend to Suspended itself at the top of its
            // next pass.
            switch (currentState) {
               case QueueProcessState.Created:
               case QueueProcessState.Proccessed:
               case QueueProcessState.Error:
               State = QueueProcessState.Suspended;
               break;

               default:
               if (processThread?.IsAlive != true) {
                  State = QueueProcessState.Suspended;
               }
               break;
            }
         }
      }

      /// <summary>
      /// The state becomes Terminated before the thread is stopped, so an exception the worker
      /// raises while shutting down is not turned into the Error state.
      /// </summary>
      private void Terminate() {

         lock (stateLock) {

            if (State == QueueProcessState.Terminated) { return; }

            State = QueueProcessState.Terminated;

            queueChangedSignal.Dispose();
            processSignal.Dispose();
         }

         AbortAndJoinProcessThread();
         Detach();
      }

      /// <summary>
      /// The context's abort handle is part of every wait in ProcessQueue, so aborting ends the
      /// loop at its next wait, and Join then blocks until the thread exits. An already disposed
      /// context is ignored.
      /// </summary>
      private void AbortAndJoinProcessThread() {

         if (processThreadContext is ProcessQueueThreadContext threadContext) {

            try {
               threadContext.Abort();
            } catch (ObjectDisposedException) {
            }

            threadContext.Dispose();
            processThreadContext = null;
         }

         if (processThread?.IsAlive == true) {

            processThread.Join();
            processThread = null;
         }
      }

      /// <summary>
      /// Each pass either waits, drops a finished head item, or sends the head item once. Every
      /// early exit is a continue, so the abort flag is checked again before anything else runs.
      /// </summary>
      private void ProcessQueue(object param) {

         var context = (ProcessQueueThreadContext)param;
         using var itemProcessCompleted = new ManualResetEvent(false);

         // Each new worker starts with empty attempt counts.
         ResetAllSendingCounts();

         try {

            while (!context.IsAbortRequested) {

               lock (stateLock) {
                  // Completes a pending Suspend. Suspend reset processSignal, so the wait below
                  // then blocks until Process is called or the thread is aborted.
                  if (State == QueueProcessState.Suspend) {
                     State = QueueProcessState.Suspended;
                  }
               }

               Logger.LogDebug("Spracovávač fronty čaká na pokyn na spracovanie.");

               int eventIndex = WaitHandleHelper.WaitAny(context.AbortWaitHandle, processSignal);

               // Index 0 is the abort handle; continuing lets the loop condition end the thread.
               if (eventIndex == 0) {
                  Logger.LogDebug("Spracovávač fronty obdržal pokyn na spracovanie alebo ukončenie.");
                  continue;
               }

               Logger.LogDebug("Spracovávač fronty obdržal pokyn na spracovanie.");

               int queueCount;

               lock (context.Queue.SyncRoot) {
                  queueCount = context.Queue.Count;

                  // Reset only while holding the queue lock and seeing it empty, so a change
                  // signalled after this point still wakes the idle wait below.
                  if (queueCount == 0) {
                     queueChangedSignal.Reset();
                  }
               }

               Logger.LogDebug("Spracovávač fronty obsahuje {queueCount} položiek vo fronte.", queueCount);

               if (queueCount == 0) {

                  // With a suspend pending, the worker skips idling and loops back to complete it.
                  if (!IsSuspendRequested()) {

                     SetCompletedState();

                     Logger.LogDebug("Spracovávač fronty čaká na pridanie novej položky do fronty.");

                     eventIndex = WaitHandleHelper.WaitAny(context.AbortWaitHandle, queueChangedSignal);

                     Logger.LogDebug("Spracovávač fronty obdržal informáciu o pridaní položky do fronty alebo o ukončení.");
                  }

                  continue;
               }

               // Blocks until connectivity is available; the handle is disposed after each wait.
               using (var internetConnectionAvailable = internetConnectivityMonitor.GetStateWaitHandle(InternetConnectionState.Available)) {
                  Logger.LogDebug("Spracovávač fronty čaká na dostupnosť internetového pripojenia.");

                  eventIndex = WaitHandleHelper.WaitAny(context.AbortWaitHandle, internetConnectionAvailable);

                  Logger.LogDebug("Spracovávač fronty obdržal informáciu o dostupnosti internetového pripojenia alebo o ukončení.");

                  if (eventIndex == 0) {
                     continue;
                  }
               }

               // Checked again because Suspend may have been called during the connectivity wait.
               if (IsSuspendRequested()) {
                  continue;
               }

               RegisterToken request;

               lock (context.Queue.SyncRoot) {

                  if (!context.Queue.TryPeek(out request)) {
                     continue;
                  }

                  Logger.LogDebug("Spracovávač fronty vybral položku s UUID {uuid} a origin UUID {originUuid} na spracovanie.", request.RequestContext.UUID, request.RequestContext.OriginUUID);

                  // A head item that finished earlier, such as one left when another item led at
                  // its completion, is removed without being sent again.
                  if (request.State.IsFinished()) {
                     Logger.LogDebug("Položka s UUID {uuid} a origin UUID {originUuid} bola spracovaná.", request.RequestContext.UUID, request.RequestContext.OriginUUID);

                     context.Queue.Dequeue();
                     continue;
                  }
               }

               if (IsSuspendRequested()) {

                  continue;
               }

               SetStartProcessingState(request);
               Exception itemProcessError = null;

               int? maxRetryCount = MaxRetryCount;
               // Counts are keyed by the original origin UUID, so tokens sharing an origin share
               // one budget.
               int sendingCount = IncrementSendingCount(request.OriginalRequestContext.OriginUUID);
               // Example with MaxRetryCount 2: passes 1 to 3 send (counts 1, 2, 3), and the fourth
               // pass (count 4 > 3) suspends instead of sending. Counts are then cleared, so a
               // later Process gives the item a fresh budget.
               if (maxRetryCount.HasValue && sendingCount > maxRetryCount + 1) {

                  Logger.LogWarning("Spracovávač fronty bol pozastavený. Požiadavka s request origin UUID {RequestOriginUUID} prekročila maximálny počet zlyhaných pokusov: {MaxRetryCount}.", request.RequestContext.OriginUUID, maxRetryCount);
                  SetSuspendedState();
                  ResetAllSendingCounts();
                  continue;
               }

               // Declared before it is assigned so the lambda can unsubscribe itself. It may run
               // on a thread other than the worker and signals itemProcessCompleted when the item
               // finishes or fails.
               EventHandler<RegisterStateChange> requestStateChanged = null;
               requestStateChanged = (object o, RegisterStateChange stateChange) => {

                  var request = (RegisterToken)o;
                  Logger.LogDebug("Položka fronty s UUID {uuid} a Origin UUID {originUuid} zmenila stav z {OldState} na {NewState}.", request.RequestContext.UUID, request.RequestContext.OriginUUID, stateChange.OldState, stateChange.NewState);

                  if (request.State.IsFinished()) {
                     
                     if (request.State == RegisterState.SuccessfullyRegistered) {
                        // A success clears the counts of every origin, not only this one.
                        ResetAllSendingCounts();
                     }

                     lock (context.Queue.SyncRoot) {

                        // Only the finished item is dequeued. If another item now leads, the
                        // finished one is dropped once it reaches the head. It runs on whichever
                        // thread raises StateChanged.
                        if (context.Queue.TryPeek(out RegisterToken head) && ReferenceEquals(head, request)) {
                           context.Queue.Dequeue();
                        }
                     }

                     request.StateChanged -= requestStateChanged;

                     Logger.LogDebug("Spracovávač fronty signalizoval dokončenie spracovania položky s UUID {uuid} a origin UUID {originUuid}.", request.RequestContext.UUID, request.RequestContext.OriginUUID);

                     itemProcessCompleted.Set();
                  }
                  
                  else if (stateChange.NewState == RegisterState.Error) {
                     // Handed to the worker through the captured local, which is new on each pass,
                     // so one item's error never carries over to the next.
                     itemProcessError = request.LastError;

                     request.StateChanged -= requestStateChanged;

                     Logger.LogDebug("Spracovávač fronty signalizoval dokončenie spracovania položky s UUID {UUID} a origin UUID {originUuid}.", request.RequestContext.UUID, request.RequestContext.OriginUUID);

                     itemProcessCompleted.Set();
                  }
               };

               request.StateChanged += requestStateChanged;

               // Reset after subscribing and before Register, so a signal left by the previous
               // item cannot end this wait early.
               itemProcessCompleted.Reset();

               try {

                  Logger.LogDebug("Spracovávač fronty vyvoláva spracovanie položky s UUID {uuid} a origin UUID {originUuid}.", request.RequestContext.UUID, request.RequestContext.OriginUUID);

                  request.Register(context.AbortCancellationToken);

                  Logger.LogDebug("Položka fronty s UUID {UUID} a origin UUID {originUuid} je v stave {state}.", request.RequestContext.UUID, request.RequestContext.OriginUUID, request.State);

                  // Covers a success reached inside Register. The event is manual-reset, so
                  // setting it again here and in the handler is harmless.
                  if (request.State == RegisterState.SuccessfullyRegistered) {

                     Logger.LogDebug("Spracovávač fronty signalizoval dokončenie spracovania položky s UUID {uuid} a origin UUID {originUuid}.", request.RequestContext.UUID, request.RequestContext.OriginUUID);

                     itemProcessCompleted.Set();
                  }

                  Logger.LogDebug("Spracovávač fronty čaká na signál dokončenia spracovania položky s UUID {uuid} a origin UUID {originUuid}.", request.RequestContext.UUID, request.RequestContext.OriginUUID);

                  eventIndex = WaitHandleHelper.WaitAny(context.AbortWaitHandle, itemProcessCompleted);

                  Logger.LogDebug("Spracovávač fronty obdržal signál ukončenia alebo dokončenia spracovania položky s UUID {uuid} a origin UUID {originUuid}.", request.RequestContext.UUID, request.RequestContext.OriginUUID);

                  if (eventIndex == 0) {
                     continue;
                  }

                  if (itemProcessError is not null) {

                     // Only an GarleLiaRegistrationException with the Unknown error code is
                     // tolerated. The item stays at the head and is sent again on the next pass,
                     // adding to its count. Any other error ends the thread in the Error state.
                     if (itemProcessError is not GarleLiaRegistrationException registrationError || !registrationError.HasGarleLiaErrorCode(GarleLiaErrorCode.Unknown)) {
                        throw itemProcessError;
                     }
                  } else {
                     // A clean finish keeps the Processing state but clears CurrentItem.
                     TrySetFinishProcessingState();
                  }

               } catch (ObjectDisposedException e) when (StringComparer.Ordinal.Equals(e.ObjectName, request.GetType().FullName)) {
                  // An ObjectDisposedException naming the token's own type means the token was
                  // disposed during processing; it counts as a finish rather than an error.
                  TrySetFinishProcessingState();
               } finally {
                  // Removing the handler on every exit path, including abort and thrown errors,
                  // keeps a late state change from reaching this pass's locals.
                  request.StateChanged -= requestStateChanged;
               }

            } // while
         } catch (Exception e) {

            // Once Terminated, a failure is dropped rather than reported, because leaving
            // Terminated would throw.
            if (State != QueueProcessState.Terminated) {
               SetErrorState(e);
            }
         }

      } // ProcessQueue

      private bool IsSuspendRequested() {
         lock (stateLock) {
            return State == QueueProcessState.Suspend;
         }
      }

      private void ResetAllSendingCounts() {

         lock (registerTokenSendingCountCollection) {
            registerTokenSendingCountCollection.Clear();

            Logger.LogDebug("Počítadlo počtu pokusov o odoslanie požiadavky bolo resetované.");
         }
      }

      private void ResetSendingCount(Guid originUuid) {

         lock (registerTokenSendingCountCollection) {

            var sendingCount = registerTokenSendingCountCollection.FirstOrDefault(i => i.OriginUUID == originUuid);
            if (sendingCount is not null) {
               registerTokenSendingCountCollection.Remove(sendingCount);
            }
         }
      }

      /// <summary>
      /// The first call for an origin creates a zero entry and returns 1.
      /// </summary>
      private int IncrementSendingCount(Guid originUuid) {

         lock (registerTokenSendingCountCollection) {

            var sendingCount = registerTokenSendingCountCollection.FirstOrDefault(i => i.OriginUUID == originUuid);
            if (sendingCount is null) {
               sendingCount = new RegisterTokenSendingCount(originUuid);
               registerTokenSendingCountCollection.Add(sendingCount);
            }

            return ++sendingCount.SendingCount;
         }
      }

      private sealed class RegisterTokenSendingCount {

         public RegisterTokenSendingCount(Guid originUuid) {
            OriginUUID = originUuid;
            SendingCount = 0;
         }

         public Guid OriginUUID { get; }
         public int SendingCount { get; set; }
      }

      private void QueueChanged(object sender, NotifyQueueChangedEventArgs e) {

         // A newly added item clears its origin's count, which gives it a fresh retry budget.
         if (e.Action == NotifyQueueChangedAction.Add) {

            e.Items.Cast<RegisterToken>().Select(i => i.OriginalRequestContext.OriginUUID).ForEach(ResetSendingCount);

         } else if (e.Action == NotifyQueueChangedAction.Clear) {

            lock (queue.SyncRoot) {
               lock (registerTokenSendingCountCollection) {
                  registerTokenSendingCountCollection.Where(i => queue.Any(j => j.OriginalRequestContext.OriginUUID != i.OriginUUID)).ForEach(i => {
                     ResetSendingCount(i.OriginUUID);
                  });
               }
            }
         }

         queueChangedSignal.Set();

         // Processing is restarted only while it is requested. A suspended processor stays
         // suspended when the queue changes. On the worker thread the running loop picks up the
         // change itself, and it must not wait on a lock held by a caller joining it.
         if (processSignal.IsSet() && Thread.CurrentThread != processThread) {
            Process();
         }
      }

      /// <summary>
      /// Terminated is final; any other transition is allowed.
      /// </summary>
      private static void ValidateStateChange(QueueProcessState newState, QueueProcessState oldState) {

         if (oldState == QueueProcessState.Terminated) {
            throw new InvalidOperationException($"Unable change state from {oldState} to {newState}.");
         }
      }

      private void SetStartProcessingState(IRegisterToken currentItem) {

         if (currentItem is null) { throw new ArgumentNullException(nameof(currentItem)); }

         SetProcessingState(currentItem);
      }

      private void TrySetFinishProcessingState() {
         SetProcessingState(null);
      }

      private void SetProcessingState(IRegisterToken currentItem) {

         lock (stateLock) {
            State = QueueProcessState.Processing;
            CurrentItem = currentItem;
         }
      }

      private void SetCompletedState() {

         lock (stateLock) {
            State = QueueProcessState.Proccessed;
         }
      }

      /// <summary>
      /// Used when the retry limit is hit. Resetting processSignal parks the worker until Process
      /// is called again.
      /// </summary>
      private void SetSuspendedState() {

         lock (stateLock) {
            State = QueueProcessState.Suspended;
            CurrentItem = null;
            processSignal.Reset();
         }
      }

      /// <summary>
      /// LastError is set before the state, so OnStateChange keeps it. If the state is already
      /// Error, no StateChanged is raised, but LastError and the Error event still update. Handlers
      /// run while stateLock is held.
      /// </summary>
      private void SetErrorState(Exception error) {

         lock (stateLock) {
            LastError = error;
            State = QueueProcessState.Error;
            RaiseError(new System.IO.ErrorEventArgs(error));
         }
      }

      /// <summary>
      /// Every state but Error clears LastError. Every state but Processing and Error clears
      /// CurrentItem.
      /// </summary>
      private void OnStateChange(QueueProcessState newState) {

         if (newState != QueueProcessState.Error) {
            LastError = null;
         }

         switch (newState) {
            case QueueProcessState.Processing:
            case QueueProcessState.Error:
            break;

            default:
            CurrentItem = null;
            break;
         }
      }

      private void RaiseStateChange(QueueProcessStateChange change) {
         StateChanged?.Invoke(this, change);
      }

      private void RaiseError(System.IO.ErrorEventArgs args) {
         Error?.Invoke(this, args);
      }

      private void RaiseCurrentItemChanged(QueueProcessCurrentItemChange change) {
         CurrentItemChanged?.Invoke(this, change);
      }

      private void ThrowIfDisposed() {

         if (disposedValue) {
            throw new ObjectDisposedException(GetType().AssemblyQualifiedName);
         }
      }

      /// <summary>
      /// Terminate runs once, and a second Dispose does nothing. The flag is set after Terminate so
      /// that its State reads do not throw.
      /// </summary>
      private void Dispose(bool disposing) {

         if (!disposedValue) {

            if (disposing) {
               Terminate();
            }

            disposedValue = true;
         }
      }

      public void Dispose() {
         Dispose(disposing: true);
      }
   }
}
