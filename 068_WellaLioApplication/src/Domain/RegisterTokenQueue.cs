/*
 * Keeps register tokens in insertion order, with no two tokens that the equality comparer calls
 * equal. It raises QueueChanged after each successful add or removal. Every shown member that
 * reads or changes items takes the lock on SyncRoot. Events are raised while that lock is held, so
 * handlers run inside it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WellaLio.Core.Data;
using WellaLio.Core.Extensions;
using WellaLio.Application.Domain.Comparers;

namespace WellaLio.Application.Domain
{
	internal sealed class RegisterTokenQueue : IReadOnlyRegisterTokenQueue
	{
		private readonly IEqualityComparer<RegisterToken> itemEqualityComparer;
		private readonly IList<RegisterToken> items;

		public RegisterTokenQueue() : this(Array.Empty<RegisterToken>())
		{
		}

		public RegisterTokenQueue(IList<RegisterToken> items) : this(items, RegisterTokenQueueEqualityComparer.Instance)
		{
		}

		public RegisterTokenQueue(IEqualityComparer<RegisterToken> equalityComparer) : this(Array.Empty<RegisterToken>(), equalityComparer)
		{
		}

		public RegisterTokenQueue(IList<RegisterToken> items, IEqualityComparer<RegisterToken> equalityComparer)
		{
			// ToList makes a new list, so adding works even when the caller passes the fixed-size
			// empty array from the default constructors.
			this.items = items?.ToList() ?? throw new ArgumentNullException(nameof(items));
			itemEqualityComparer = equalityComparer ?? throw new ArgumentNullException(nameof(equalityComparer));

			SyncRoot = new object();
		}

		public event NotifyQueueChangedEventHandler QueueChanged;
		public int Count
		{
			get
			{
				lock(SyncRoot)
					return items.Count;
			}
		}

		public RegisterToken this[int index]
		{
			get
			{
				lock(SyncRoot)
					return items[index];
			}
		}

		public object SyncRoot { get; }

		public bool Enqueue(RegisterToken token)
		{
			if (token is null)
				throw new ArgumentNullException(nameof(token));

			lock(SyncRoot)
			{
				// With the default comparer, a second token with the same origin UUID is not
				// added, returns false and raises no event.
				if (!items.Contains(token, itemEqualityComparer))
				{
					items.Add(token);
					RaiseQueueChanged(new NotifyQueueChangedEventArgs(NotifyQueueChangedAction.Enqueue, token));

					return true;
				}
			}

			return false;
		}

		public RegisterToken Dequeue()
		{
			lock(SyncRoot)
			{
				// Peek throws InvalidOperationException on an empty queue. C# locks are
				// re-entrant, so the nested Peek and Dequeue calls take the lock again on the same
				// thread, and the read and the removal happen as one step.
				var peekResult = Peek();

				Dequeue(peekResult);

				return peekResult;
			}
		}

		public RegisterToken Peek()
		{
			lock(SyncRoot)
			{
				if (items.Count == 0)
					throw new InvalidOperationException("Queue is empty.");

				return items.First();
			}
		}
 
		public bool Dequeue(
			RegisterToken registerToken)
		{
			if (registerToken is null)
				throw new ArgumentNullException(nameof(registerToken));

			lock(SyncRoot)
			{
				// Remove uses List's default equality for RegisterToken, not the queue's comparer,
				// and returns false if no match is found.
				if (items.Remove(registerToken))
				{
					RaiseQueueChanged(
						new NotifyQueueChangedEventArgs(
							NotifyQueueChangedAction.Dequeue,
							registerToken)
					);

					return true;
				}
			}

			return false;
		}

		private void RaiseQueueChanged(
			NotifyQueueChangedEventArgs args)
		{
			if (args is null)
				throw new ArgumentNullException(nameof(args));

			QueueChanged?.Invoke(this, args);
		}

		public IEnumerator<RegisterToken> GetEnumerator()
		{
			lock(SyncRoot)
				return items.ToReadOnlyCollection().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
