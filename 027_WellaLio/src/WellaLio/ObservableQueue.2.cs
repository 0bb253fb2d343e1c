/*
 * Typed wrapper over the non-generic ObservableQueue. Every member locks the inner queue's
 * SyncRoot, forwards the call, and casts items back to T on the way out. QueueChanged
 * subscriptions go straight to the inner queue, so handlers see the inner queue as sender and
 * untyped items in the event args.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WellaLio.Core.Data;

namespace WellaLio;

public sealed class ObservableQueue<T> : IObservableQueue<T>
{
    readonly ObservableQueue queue;

    public ObservableQueue()
    : this(new ObservableQueue())
    {
    }

    /// <summary>
    /// The collection is copied with ToList; a null collection is passed on as null.
    /// </summary>
    public ObservableQueue(ICollection<T>? col)
    : this(new ObservableQueue(col?.ToList()))
    {
    }

    public ObservableQueue(int capacity)
    : this(new ObservableQueue(capacity))
    {
    }

    ObservableQueue(ObservableQueue queue)
        => this.queue = queue ?? throw new ArgumentNullException(nameof(queue));

    public object SyncRoot
        => queue.SyncRoot;

    public bool IsSynchronized
        => queue.IsSynchronized;

    public event NotifyQueueChangedEventHandler? QueueChanged
    {
        add
        {
            lock (SyncRoot)
                queue!.QueueChanged += value;
        }
        remove
        {
            lock (SyncRoot)
                queue!.QueueChanged -= value;
        }
    }

    public int Count
    {
        get
        {
            lock (SyncRoot)
                return queue!.Count;
        }
    }

    public void Enqueue(T item)
    {
        lock (SyncRoot)
            queue!.Enqueue(item!);
    }

    public void Enqueue(IList<T> items)
    {
        // The copy is made before taking the lock, which keeps the lock short. The inner
        // Enqueue(IList) then adds every item and raises a single event.
        var list = new List<T>(items);

        lock (SyncRoot)
            queue.Enqueue(list);
    }

    public T Peek()
    {
        lock (SyncRoot)
            return (T)queue!.Peek();
    }

    public T Dequeue()
    {
        lock (SyncRoot)
            return (T)queue!.Dequeue();
    }

    public void CopyTo(Array array, int index)
    {
        lock (SyncRoot)
            queue.CopyTo(array, index);
    }

    public IEnumerator<T> GetEnumerator()
    {
        // Returns a snapshot: the items are copied into a list while locked, so later queue
        // changes do not disturb the returned enumerator.
        lock (SyncRoot)
            return queue!.Cast<T>().ToList().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
        => GetEnumerator();
}
