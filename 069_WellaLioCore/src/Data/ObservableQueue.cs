/*
 * Provides a queue that raises QueueChanged after each enqueue, dequeue or clear, plus a typed
 * wrapper around it. The untyped class changes the underlying Queue while holding SyncRoot and
 * raises the event after releasing it. The generic class forwards every call to a private untyped
 * instance and locks the same SyncRoot around each call. Because the lock is re-entrant, the inner
 * lock nests, and the event is raised while the outer lock is still held.
 */
namespace WellaLio.Core.Data
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public class ObservableQueue : Queue, IObservableQueue
    {
        public ObservableQueue() : base()
        {
        }

        public ObservableQueue(ICollection col) : base(col)
        {
        }

        public ObservableQueue(int capacity) : base(capacity)
        {
        }

        public event NotifyQueueChangedEventHandler? QueueChanged;

        public override void Enqueue(object obj)
        {
            lock (SyncRoot)
            {
                base.Enqueue(obj);
            }

            // Raised outside the lock, so handlers called from this untyped queue run without
            // holding SyncRoot.
            RaiseQueueChanged(new NotifyQueueChangedEventArgs(NotifyQueueChangedAction.Enqueue, obj));
        }
        /// <summary>
        /// Adds the whole list under one lock and reports it as a single Enqueue event. An empty
        /// list changes nothing and raises no event.
        /// </summary>
        public void Enqueue(IList list)
        {
            if (list is null) throw new ArgumentNullException(nameof(list));
            if (list.Count == 0) return;

            lock (SyncRoot)
            {
                foreach (object item in list)
                    base.Enqueue(item);
            }

            RaiseQueueChanged(new NotifyQueueChangedEventArgs(NotifyQueueChangedAction.Enqueue, list));
        }


        public override object Dequeue()
        {
            object item;

            lock (SyncRoot)
            {
                // On an empty queue the base Dequeue throws, so no event is raised.
                item = base.Dequeue();
            }

            RaiseQueueChanged(new NotifyQueueChangedEventArgs(NotifyQueueChangedAction.Dequeue, item));

            return item;
        }

        public override void Clear()
        {
            lock (SyncRoot)
            {
                base.Clear();
            }

            // Reset is raised even if the queue was already empty.
            RaiseQueueChanged(new NotifyQueueChangedEventArgs(NotifyQueueChangedAction.Reset));
        }

        private void RaiseQueueChanged(NotifyQueueChangedEventArgs e) => QueueChanged?.Invoke(this, e);
    }

    public sealed class ObservableQueue<T> : IObservableQueue<T>, INotifyQueueChanged
    {
        public ObservableQueue() : this(new ObservableQueue()) { }
        /// <summary>
        /// A null collection is passed on as null, and the base Queue constructor rejects it.
        /// </summary>
        public ObservableQueue(ICollection<T> col) : this(new ObservableQueue(col is null ? null : col.ToList())) { }
        public ObservableQueue(int capacity) : this(new ObservableQueue(capacity)) { }

        private ObservableQueue(ObservableQueue queue)
        {
            this.queue = queue ?? throw new ArgumentNullException(nameof(queue));
        }

        private readonly ObservableQueue queue;

        public object SyncRoot => queue.SyncRoot;
        public bool IsSynchronized => queue.IsSynchronized;

        /// <summary>
        /// Subscriptions are stored on the inner queue, so events carry the inner untyped queue as
        /// sender.
        /// </summary>
        public event NotifyQueueChangedEventHandler? QueueChanged
        {
            add { lock (SyncRoot) { queue.QueueChanged += value; } }
            remove { lock (SyncRoot) { queue.QueueChanged -= value; } }
        }

        public int Count
        {
            get
            {
                lock (SyncRoot)
                {
                    return queue.Count;
                }
            }
        }

        public void Enqueue(T item)
        {
            lock (SyncRoot)
            {
                queue.Enqueue(item);
            }
        }

        public void Enqueue(IList<T> items)
        {
            // Copying first gives the event a snapshot list that later changes to the caller's
            // list do not affect. List<T> also implements IList, which selects the list overload
            // of the inner Enqueue.
            var list = new System.Collections.Generic.List<T>(items);

            lock (SyncRoot)
            {
                this.queue.Enqueue(list);
            }
        }

        public T Peek()
        {
            lock (SyncRoot)
            {
                return (T)queue.Peek();
            }
        }

        public T Dequeue()
        {
            lock (SyncRoot)
            {
                return (T)queue.Dequeue();
            }
        }

        public void CopyTo(Array array, int index)
        {
            lock (SyncRoot)
            {
                queue.CopyTo(array, index);
            }
        }

        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            lock (SyncRoot)
            {
                // Copies the contents under the lock, so the returned enumerator walks a snapshot
                // and neither holds the lock nor sees later changes.
                return queue.Cast<T>().ToList().GetEnumerator();
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
