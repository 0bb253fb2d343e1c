/*
 * Describes one queue change for QueueChanged subscribers and ties each action to its payload.
 * Reset carries no items. Enqueue and Dequeue must carry a non-null list.
 */
using System;
using System.Collections;
using WellaLio.Core.Data;

namespace WellaLio;

public sealed class NotifyQueueChangedEventArgs : EventArgs
{
    readonly NotifyQueueChangedAction action;
    readonly IList? items;

    public NotifyQueueChangedEventArgs(NotifyQueueChangedAction action)
    {
        if (action != NotifyQueueChangedAction.Reset)
            throw new ArgumentOutOfRangeException(nameof(action));

        this.action = action;
    }

    /// <summary>
    /// A single item is wrapped in a one-element ArrayList, so Items is always a list for Enqueue
    /// and Dequeue.
    /// </summary>
    public NotifyQueueChangedEventArgs(NotifyQueueChangedAction action, object item)
    : this(action, new ArrayList() { item })
    {
    }

    public NotifyQueueChangedEventArgs(NotifyQueueChangedAction action, IList items)
    {
        if (action != NotifyQueueChangedAction.Enqueue && action != NotifyQueueChangedAction.Dequeue)
            throw new ArgumentOutOfRangeException(nameof(action));

        this.action = action;
        this.items = items ?? throw new ArgumentNullException(nameof(items));
    }

    public NotifyQueueChangedAction Action => action;
    public IList? Items => items;
}
