/*
 * Keeps failed register results keyed by cash register code, and wraps a register-token priority
 * queue in a read-only view that re-raises its change events. The collection takes a lock on its
 * item list for every read and write. The wrapper passes Count, SyncRoot, Peek and enumeration
 * through to the wrapped queue. From construction on, it forwards the queue's Enqueue, Dequeue and
 * Reset notifications with itself as sender.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WellaLio.Core.Data;
using WellaLio.Core.Extensions;
using WellaLio.Core.Services;

namespace WellaLio.Application.Domain
{
    internal sealed class FailedRegisterResultContextCollection
        : IEnumerable<FailedRegisterResultContext>
    {
        /// <summary>
        /// Only Set adds entries, and it first removes any entry with the same cash register code,
        /// so each code appears at most once.
        /// </summary>
        private readonly ICollection<FailedRegisterResultContext> items;


        public FailedRegisterResultContextCollection()
        {
            items = new Collection<FailedRegisterResultContext>();
        }


        /// <summary>
        /// Replaces, rather than adds beside, an earlier context for the same register. With A then
        /// A' for one code, the collection ends up holding only A'.
        /// </summary>
        public void Set(FailedRegisterResultContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            lock (items)
            {
                // The private remover takes the same lock again, which works because Monitor locks
                // are re-entrant on the same thread.
                RemoveByCashRegisterCode(context.Request.CashRegisterCode);

                items.Add(context);
            }
        }

        public bool ContainsWithCashRegisterCode(ORPCode cashRegisterCode)
        {
            lock (this.items)
            {
                // Codes are compared with the == operator of ORPCode.
                return this.items.FirstOrDefault(i => i.Request.CashRegisterCode == cashRegisterCode) != null;
            }
        }

        public bool TryGetByCashRegisterCode(ORPCode cashRegisterCode, out FailedRegisterResultContext context)
        {
            lock (items)
            {
                context = items.FirstOrDefault(i => i.Request.CashRegisterCode == cashRegisterCode);

                return context != null;
            }
        }

        private bool RemoveByCashRegisterCode(ORPCode cashRegisterCode)
        {
            lock (this.items)
            {
                var context = this.items.FirstOrDefault(i => i.Request.CashRegisterCode == cashRegisterCode);
                if (context != null)
                {
                    return this.items.Remove(context);
                }

                return false;
            }
        }

        /// <summary>
        /// Only the first context whose request carries the given OriginUUID is removed; it returns
        /// false when none matches.
        /// </summary>
        public bool RemoveByOriginUUID(Guid originUuid)
        {
            lock (items)
            {
                var context = items.FirstOrDefault(i => i.Request.OriginUUID == originUuid);
                if (context != null)
                {
                    return items.Remove(context);
                }

                return false;
            }
        }

        public IEnumerator<FailedRegisterResultContext> GetEnumerator()
        {
            lock (this.items)
            {
                // Enumerates a copy taken under the lock, so the caller iterates without holding
                // it and does not see later changes.
                return this.items.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }


    /// <summary>
    /// Exposes only reading members, so holders of this view cannot enqueue or dequeue.
    /// </summary>
    internal sealed class ReadOnlyRegisterTokenObservableQueue
        : IReadOnlyObservableQueue<IRegisterToken>
    {
        private readonly RegisterTokenPriorityQueue queue;

        public event NotifyQueueChangedEventHandler QueueChanged;

        public ReadOnlyRegisterTokenObservableQueue(RegisterTokenPriorityQueue queue)
        {
            this.queue = queue ?? throw new ArgumentNullException(nameof(queue));

            // Subscribes once for the wrapper's lifetime and never unsubscribes, so the wrapped
            // queue keeps this instance reachable.
            queue.QueueChanged += Queue_QueueChanged;
        }

        public int Count => this.queue.Count;

        public object SyncRoot => this.queue.SyncRoot;

        private void RaiseQueueChanged(NotifyQueueChangedEventArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException(nameof(args));
            }

            this.QueueChanged?.Invoke(this, args);
        }

        public IRegisterToken Peek()
        {
            // Locks on the wrapped queue's SyncRoot, the same object callers get from SyncRoot.
            lock (this.SyncRoot)
            {
                return this.queue.Peek();
            }
        }

        public IEnumerator<IRegisterToken> GetEnumerator()
        {
            lock (this.SyncRoot)
            {
                return this.queue.GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void Queue_QueueChanged(object sender, NotifyQueueChangedEventArgs e)
        {
            // Copies the changed items into a read-only collection of IRegisterToken; it stays
            // null when the source event carries none.
            var items = e.Items?.Cast<IRegisterToken>().ToReadOnlyCollection();

            // Only Enqueue, Dequeue and Reset are re-raised; any other action raises nothing.
            switch (e.Action)
            {
            case NotifyQueueChangedAction.Enqueue:
                this.RaiseQueueChanged(new NotifyQueueChangedEventArgs(NotifyQueueChangedAction.Enqueue, items));
                break;
            case NotifyQueueChangedAction.Dequeue:
                this.RaiseQueueChanged(new NotifyQueueChangedEventArgs(NotifyQueueChangedAction.Dequeue, items));
                break;
            case NotifyQueueChangedAction.Reset:
                // A Reset is forwarded without items, whatever the source event carried.
                this.RaiseQueueChanged(new NotifyQueueChangedEventArgs(NotifyQueueChangedAction.Reset));
                break;
            }
        }
    }
}
