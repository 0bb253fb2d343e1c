/*
 * Event data for queue changes: Reset carries no items, while Enqueue and Dequeue require a
 * non-null item list.
 */
namespace WellaLio.Core.Data
{
    using System;
    using System.Collections;

    public sealed class NotifyQueueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Only Reset is accepted here, and Items stays null for it.
        /// </summary>
        public NotifyQueueChangedEventArgs(NotifyQueueChangedAction action)
        {
            if (action != NotifyQueueChangedAction.Reset) throw new ArgumentOutOfRangeException(nameof(action));

            this.action = action;
        }

        /// <summary>
        /// Wraps a single item in a one-element list, so handlers always read Items the same way.
        /// </summary>
        public NotifyQueueChangedEventArgs(NotifyQueueChangedAction action, object item)
            : this(action, new ArrayList { item })
        {
        }

        public NotifyQueueChangedEventArgs(NotifyQueueChangedAction action, IList items)
        {
            // Any action other than Enqueue or Dequeue throws, including Reset.
            if (action != NotifyQueueChangedAction.Enqueue && action != NotifyQueueChangedAction.Dequeue) throw new ArgumentOutOfRangeException(nameof(action));

            this.action = action;
            this.items = items ?? throw new ArgumentNullException(nameof(items));
        }

        private readonly NotifyQueueChangedAction action;
        private readonly IList items;

        public NotifyQueueChangedAction Action => action;
        public IList Items => items;
    }
}
