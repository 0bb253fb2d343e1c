/*
 * Extends the non-generic Queue so that Enqueue, Dequeue and Clear each take the queue's lock for
 * the change and then raise QueueChanged with the matching action. Handlers run after the lock is
 * released, on the thread that made the change, and receive the queue as sender.
 */
using System;
using System.Collections;
using System.Threading;
using WellaLio.Core.Data;

namespace WellaLio;

public class ObservableQueue : Queue, IObservableQueue
{
    NotifyQueueChangedEventHandler? queueChangedHandler;

    public ObservableQueue()
    {
    }

    public ObservableQueue(ICollection col)
    : base(col)
    {
    }

    public ObservableQueue(int capacity)
    : base(capacity)
    {
    }

    public event NotifyQueueChangedEventHandler? QueueChanged
    {
        add
        {
            // Lock-free subscribe: combine the handler into a new delegate and publish it only if
            // the field still holds the value that was read. If another thread changed the field
            // in the meantime, retry from its new value.
            var original = queueChangedHandler;
            NotifyQueueChangedEventHandler? comparand;

            do
            {
                comparand = original;
                var combined = (NotifyQueueChangedEventHandler?)Delegate.Combine(comparand, value);
                original = Interlocked.CompareExchange(ref queueChangedHandler, combined, comparand);
            }
            while (original != comparand);
        }

        remove
        {
            // Same compare-and-swap retry loop as add, using Delegate.Remove.
            var original = queueChangedHandler;
            NotifyQueueChangedEventHandler? comparand;

            do
            {
                comparand = original;
                var combined = (NotifyQueueChangedEventHandler?)Delegate.Remove(comparand, value);
                original = Interlocked.CompareExchange(ref queueChangedHandler, combined, comparand);
            }
            while (original != comparand);
        }
    }

    public override void Enqueue(object obj)
    {
        lock (SyncRoot)
            base.Enqueue(obj);

        RaiseQueueChanged(new(NotifyQueueChangedAction.Enqueue, obj));
    }

    public void Enqueue(IList list)
    {
        if (list is null)
            throw new ArgumentNullException(nameof(list));

        // An empty list changes nothing, so no event is raised.
        if (list.Count == 0)
            return;

        lock (SyncRoot)
        {
            foreach (var obj in list)
                base.Enqueue(obj);
        }

        // One Enqueue event carries the whole list rather than one event per item.
        RaiseQueueChanged(new(NotifyQueueChangedAction.Enqueue, list));
    }

    public override object Dequeue()
    {
        object obj;

        lock (SyncRoot)
            obj = base.Dequeue();

        RaiseQueueChanged(new(NotifyQueueChangedAction.Dequeue, obj));

        return obj;
    }

    public override void Clear()
    {
        lock (SyncRoot)
            base.Clear();

        RaiseQueueChanged(new(NotifyQueueChangedAction.Reset));
    }

    /// <summary>
    /// With no subscribers the field is null and nothing is invoked.
    /// </summary>
    void RaiseQueueChanged(NotifyQueueChangedEventArgs e)
        => queueChangedHandler?.Invoke(this, e);
}
