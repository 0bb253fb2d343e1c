/*
 * Wraps a RegisterTokenQueue as a read-only observable queue of IRegisterToken. Count, SyncRoot,
 * Peek and enumeration all go to the wrapped queue. Each change event from the wrapped queue is
 * raised again with this wrapper as the sender.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WellaLio.Core.Data;
using WellaLio.Core.Services;
using WellaLio.Core.Extensions;

namespace WellaLio.Application.Domain
{
	internal sealed class ReadOnlyRegisterTokenObservableQueue :
		IReadOnlyObservableQueue<IRegisterToken>
	{
		private readonly RegisterTokenQueue queue;

		public ReadOnlyRegisterTokenObservableQueue(RegisterTokenQueue queue)
		{
			this.queue = queue ?? throw new ArgumentNullException(nameof(queue));
			// The handler is attached here, so every change made to the wrapped queue after
			// construction reaches this wrapper's listeners.
			this.queue.QueueChanged += Queue_QueueChanged;
		}

		public event NotifyQueueChangedEventHandler QueueChanged;
		public int Count => queue.Count;

		public object SyncRoot => queue.SyncRoot;

		public IRegisterToken Peek()
		{
			// This takes the wrapped queue's own SyncRoot, the same lock that queue takes inside
			// Peek.
			lock(SyncRoot)
				return queue.Peek();
		}

		private void RaiseQueueChanged(
			NotifyQueueChangedEventArgs args)
		{
			if (args is null)
				throw new ArgumentNullException(nameof(args));

			QueueChanged?.Invoke(this, args);
		}

		public IEnumerator<IRegisterToken> GetEnumerator()
		{
			// This returns the enumerator the wrapped queue builds from ToReadOnlyCollection, and
			// the lock is released as soon as it is returned.
			lock(SyncRoot)
				return queue.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		private void Queue_QueueChanged(object sender, NotifyQueueChangedEventArgs e)
		{
			// Items are cast to IRegisterToken so listeners see the interface type, and a missing
			// item list stays null.
			var notifyQueueChangedItems = e.Items?.Cast<IRegisterToken>().ToReadOnlyCollection() ?? null;

			// Only Enqueue, Dequeue and Reset have cases, so any other action is not forwarded.
			switch (e.Action)
			{
				case NotifyQueueChangedAction.Enqueue:
					RaiseQueueChanged(
						new NotifyQueueChangedEventArgs(
							NotifyQueueChangedAction.Enqueue,
							notifyQueueChangedItems
						)
					);
					break;

				case NotifyQueueChangedAction.Dequeue:
					RaiseQueueChanged(
						new NotifyQueueChangedEventArgs(
							NotifyQueueChangedAction.Dequeue,
							notifyQueueChangedItems
						)
					);
					break;

				// Reset is forwarded without items, even when the source event carried some.
				case NotifyQueueChangedAction.Reset:
					RaiseQueueChanged(
						new NotifyQueueChangedEventArgs(
							NotifyQueueChangedAction.Reset
						)
					);
					break;
			}
		}
	}
}
