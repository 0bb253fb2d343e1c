/*
 * Wraps a RegisterTokenQueue so callers can read its count, its highest-priority token and its
 * contents but cannot change it. Each change of the wrapped queue is raised again as this
 * wrapper's own QueueChanged, with the wrapper as sender. SyncRoot is the wrapped queue's own lock
 * object, so locking it here blocks the same lock the queue uses.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;
using Cryptography.Mac.Operations;
using Messages;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Services;

namespace CashRegisterCache
{
	/// <summary>
	/// A read-only view of a <see cref="RegisterTokenQueue"/> that forwards its change notifications.
	/// </summary>
	internal sealed class ReadOnlyRegisterQueue : IReadOnlyObservableQueue<IRegisterToken>
	{
		private readonly RegisterTokenQueue registerQueue;

		public ReadOnlyRegisterQueue(RegisterTokenQueue queue)
		{
			this.registerQueue = queue ?? throw new ArgumentNullException(Strings.GetQueueArgumentName());

			// Subscribing here ties this wrapper's QueueChanged to every change of the wrapped
			// queue from construction on.
			queue.QueueChanged += this.Queue_QueueChanged;
		}

		public int Count => registerQueue.Count;

		public object SyncRoot => registerQueue.SyncRoot;

		public event NotifyQueueChangedEventHandler QueueChanged;

		public IRegisterToken Peek()
		{
			// Monitor locks are re-entrant, so the wrapped Peek can take this same lock again on
			// this thread.
			lock (SyncRoot)
			{
				return registerQueue.Peek();
			}
		}

		private void triggerChange(NotifyQueueChangedEventArgs eventArgs)
		{
			if (eventArgs == null)
			{
				throw new ArgumentNullException(Strings.GetEventArgsArgumentName());
			}

			QueueChanged?.Invoke(this, eventArgs);
		}

		public IEnumerator<IRegisterToken> GetEnumerator()
		{
			lock (SyncRoot)
			{
				return registerQueue.GetEnumerator();
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
			=> GetEnumerator();

		private void Queue_QueueChanged(object sender, NotifyQueueChangedEventArgs e)
		{
			// Items are re-wrapped as IRegisterToken so subscribers see the wrapper's element
			// type: a one-token Enqueue arrives as a one-item list and leaves as one. A null Items
			// list stays null.
			ReadOnlyCollection<IRegisterToken> items = e.Items?.Cast<IRegisterToken>()?.ToReadOnlyCollection();
			switch (e.Action)
			{
				case NotifyQueueChangedAction.Enqueue:
					this.triggerChange(new NotifyQueueChangedEventArgs(NotifyQueueChangedAction.Enqueue, (IList)items));
					break;
				case NotifyQueueChangedAction.Dequeue:
					this.triggerChange(new NotifyQueueChangedEventArgs(NotifyQueueChangedAction.Dequeue, (IList)items));
					break;
				// Reset carries no items, so none are passed on; any other action is dropped
				// without an event.
				case NotifyQueueChangedAction.Reset:
					this.triggerChange(new NotifyQueueChangedEventArgs(NotifyQueueChangedAction.Reset));
					break;
				default:
					break;
			}
		}
	}
}
