/*
 * Keeps register tokens in a list but serves them by priority rather than insertion order. A
 * caller-supplied delegate scores each token, and Peek and Dequeue return the highest-scoring one.
 * Enqueue uses an equality comparer, by default the origin-UUID comparer, to skip duplicates.
 * Every read and write locks the public SyncRoot, and each successful add or removal raises
 * QueueChanged while that lock is still held.
 */
using WellaLio.Application.Domain.Comparers;
using WellaLio.Core.Data;
using WellaLio.Core.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.Application.Domain
{
    /// <summary>
    /// Scores an item, and a higher score means the item is served sooner.
    /// </summary>
    internal delegate int QueueItemPriorityProvider<T>(T item);
    internal sealed class RegisterTokenPriorityQueue : IReadOnlyRegisterTokenQueue
    {
        public event NotifyQueueChangedEventHandler QueueChanged;
        private readonly QueueItemPriorityProvider<RegisterToken> queueItemPriorityProvider;
        private readonly IEqualityComparer<RegisterToken> itemEqualityComparer;
        /// <summary>
        /// A private copy of the constructor's list, so later changes to the caller's list do not
        /// reach the queue.
        /// </summary>
        private readonly IList<RegisterToken> items;

        public RegisterTokenPriorityQueue(QueueItemPriorityProvider<RegisterToken> priorityProvider)
            : this(Array.Empty<RegisterToken>(), priorityProvider) { }

        public RegisterTokenPriorityQueue(IList<RegisterToken> items, QueueItemPriorityProvider<RegisterToken> priorityProvider)
            : this(items, RegisterTokenQueueEqualityComparer.Instance, priorityProvider) { }

        public RegisterTokenPriorityQueue(IEqualityComparer<RegisterToken> equalityComparer, QueueItemPriorityProvider<RegisterToken> priorityProvider)
            : this(Array.Empty<RegisterToken>(), equalityComparer, priorityProvider) { }

        public RegisterTokenPriorityQueue(IList<RegisterToken> items, IEqualityComparer<RegisterToken> equalityComparer, QueueItemPriorityProvider<RegisterToken> priorityProvider)
        {
            // ToList copies the input, and a null list throws. Duplicates in the input are not
            // filtered here, unlike in Enqueue.
            this.items = items?.ToList() ?? throw new ArgumentNullException(nameof(items));

            this.itemEqualityComparer = equalityComparer ?? throw new ArgumentNullException(nameof(equalityComparer));
            this.queueItemPriorityProvider = priorityProvider ?? throw new ArgumentNullException(nameof(priorityProvider));

            SyncRoot = new object();
        }

        public int Count
        {
            get
            {
                lock (SyncRoot)
                    return items.Count;
            }
        }
        /// <summary>
        /// The index follows storage order, which is insertion order, not priority.
        /// </summary>
        public RegisterToken this[int index]
        {
            get
            {
                lock (SyncRoot)
                    return items[index];
            }
        }


        /// <summary>
        /// Public so that callers can hold the same lock across several calls, for example reading
        /// Count and then the indexer.
        /// </summary>
        public object SyncRoot { get; }
        public bool Enqueue(RegisterToken token)
        {
            if (token is null)
                throw new ArgumentNullException(nameof(token));

            lock (SyncRoot)
            {
                // The duplicate check is a linear scan using the queue's comparer, not the token's
                // own equality.
                if (!items.Contains(token, itemEqualityComparer))
                {
                    items.Add(token);

                    // The event is raised inside the lock, so handlers run while the queue is
                    // locked.
                    RaiseQueueChanged(new NotifyQueueChangedEventArgs(NotifyQueueChangedAction.Enqueue, token));
                    return true;
                }
            }

            // Reached only when the comparer finds an equal token already queued. In that case
            // nothing changes and no event is raised.
            return false;
        }
        public RegisterToken Dequeue()
        {
            lock (SyncRoot)
            {
                // Peek throws on an empty queue. Its nested lock is fine because Monitor locks are
                // reentrant on the same thread.
                var result = Peek();
                Dequeue(result);

                return result;
            }
        }
        public bool TryPeek(out RegisterToken token)
        {
            lock (SyncRoot)
            {
                var result = items.Count > 0;
                token = result ? Peek() : null;

                return result;
            }
        }
        public RegisterToken Peek()
        {
            lock (SyncRoot)
            {
                if (items.Count == 0)
                    throw new InvalidOperationException("Queue is empty.");

                // Every token is scored on each call. OrderByDescending is stable, so among equal
                // scores the earliest-inserted token wins. For example, scores 2, 5, 5 select the
                // second token.
                return items.Select((i) => (Item: i, Priority: this.queueItemPriorityProvider(i)))
                    .OrderByDescending((i) => i.Priority)
                    .ToArray()
                    .First().Item;
            }
        }
        /// <summary>
        /// Removes one specific token whatever its priority. List removal uses the token's default
        /// equality, not the queue's comparer, and returns false if the token is absent.
        /// </summary>
        public bool Dequeue(RegisterToken registerToken)
        {
            if (registerToken is null)
                throw new ArgumentNullException(nameof(registerToken));

            lock (SyncRoot)
            {
                bool result = items.Remove(registerToken);
                if (result)
                    RaiseQueueChanged(new NotifyQueueChangedEventArgs(NotifyQueueChangedAction.Dequeue, registerToken));

                return result;
            }
        }


        private void RaiseQueueChanged(NotifyQueueChangedEventArgs args)
        {
            if (args is null)
                throw new ArgumentNullException(nameof(args));

            // When there are no subscribers, nothing is invoked.
            QueueChanged?.Invoke(this, args);
        }

        public IEnumerator<RegisterToken> GetEnumerator()
        {
            // Enumerates in storage order, not priority order.
            lock (SyncRoot)
                return items.ToReadOnlyCollection().GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
