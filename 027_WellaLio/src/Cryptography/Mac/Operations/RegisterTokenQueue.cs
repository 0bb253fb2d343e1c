/*
 * Holds register tokens in arrival order and hands out the one with the highest priority, which
 * the supplied evaluator computes each time the queue is peeked. Enqueue rejects a token the
 * comparer deems equal to one already held. Dequeue is Peek followed by Remove, and each
 * successful add or removal raises QueueChanged. Every member that reads or changes the list takes
 * the lock on SyncRoot, and events are raised while that lock is held.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using CashRegisterCache;
using Messages;
using WellaLio;
using ReceiptMapping;
using WellaLio.Core.Data;

namespace Cryptography.Mac.Operations
{
	/// <summary>
	/// A queue of register requests that hands out the request with the highest priority first.
	/// </summary>
	internal sealed class RegisterTokenQueue : RegisterQueueBase, IReadOnlyObservableQueue<RegisterToken>
	{
		private readonly PriorityEvaluator<RegisterToken> priorityEvaluator;
		private readonly IList<RegisterToken> tokens;
		private readonly IEqualityComparer<RegisterToken> comparer;

		public RegisterTokenQueue(PriorityEvaluator<RegisterToken> priorityEvaluator): this(Array.Empty<RegisterToken>(), priorityEvaluator)
		{
		}

		public RegisterTokenQueue(IList<RegisterToken> tokens, PriorityEvaluator<RegisterToken> priorityEvaluator): this(tokens, RequestOriginComparer.Instance, priorityEvaluator)
		{
		}

		public RegisterTokenQueue(IEqualityComparer<RegisterToken> comparer, PriorityEvaluator<RegisterToken> priorityEvaluator): this(Array.Empty<RegisterToken>(), comparer, priorityEvaluator)
		{
		}

		public RegisterTokenQueue(IList<RegisterToken> tokens, IEqualityComparer<RegisterToken> comparer, PriorityEvaluator<RegisterToken> priorityEvaluator)
		{
			// ToList copies the given tokens, so later changes to the caller's list do not reach
			// the queue; a null list fails here.
			List<RegisterToken> list = tokens?.ToList();
			if (list == null)
			{
				throw new ArgumentNullException(Strings.GetListArgumentName());
			}

			this.tokens = list;
			this.comparer = comparer ?? throw new ArgumentNullException(Strings.GetTableString2556());
			this.priorityEvaluator = priorityEvaluator ?? throw new ArgumentNullException(Strings.GetTableString2557());
			this.syncRoot = new object();
		}

		public int Count
		{
			get
			{
				lock (this.SyncRoot)
				{
					return this.tokens.Count;
				}
			}
		}

		public RegisterToken this[int index]
		{
			get
			{
				lock (this.SyncRoot)
				{
					// Indexes follow arrival order, not priority.
					return this.tokens[index];
				}
			}
		}

		public object SyncRoot => this.syncRoot;

		public bool Enqueue(RegisterToken token)
		{
			if (token == null)
			{
				throw new ArgumentNullException(Strings.GetTokenArgumentName());
			}

			lock (this.SyncRoot)
			{
				// A duplicate by the comparer (by default, the same origin identifier) returns
				// false and raises no event.
				if (!this.tokens.Contains(token, this.comparer))
				{
					this.tokens.Add(token);
					this.OnQueueChanged(new NotifyQueueChangedEventArgs(NotifyQueueChangedAction.Enqueue, (object)token));
					return true;
				}

				return false;
			}
		}

		public RegisterToken Dequeue()
		{
			lock (this.SyncRoot)
			{
				// Peek and Remove run under one lock, so no other thread can take the same token
				// between them. On an empty queue Peek throws before anything is removed.
				RegisterToken registerToken = this.Peek();
				this.Remove(registerToken);
				return registerToken;
			}
		}

		public bool TryPeek(out RegisterToken token)
		{
			lock (this.SyncRoot)
			{
				bool num = this.tokens.Count > 0;
				token = (num ? this.Peek() : null);
				return num;
			}
		}

		public RegisterToken Peek()
		{
			lock (this.SyncRoot)
			{
				if (this.tokens.Count == 0)
				{
					throw new InvalidOperationException(Strings.GetTableString2558());
				}

				// OrderByDescending is stable, so ties go to the earliest-added token: for A(2),
				// B(5), C(5) this returns B. The evaluator runs again for every token on each
				// call.
				return this.tokens.Select(this.WithPriority).OrderByDescending(i => i.Item2).ToArray().First().Item1;
			}
		}

		public bool Remove(RegisterToken token)
		{
			if (token == null)
			{
				throw new ArgumentNullException(Strings.GetRemoveTokenArgumentName());
			}

			lock (this.SyncRoot)
			{
				// List removal matches by the token's own equality, not by the comparer used in
				// Enqueue.
				bool num = this.tokens.Remove(token);
				if (num)
				{
					this.OnQueueChanged(new NotifyQueueChangedEventArgs(NotifyQueueChangedAction.Dequeue, (object)token));
				}

				return num;
			}
		}

		private void OnQueueChanged(NotifyQueueChangedEventArgs eventArgs)
		{
			if (eventArgs == null)
			{
				throw new ArgumentNullException(Strings.GetEventArgsArgumentName());
			}

			this.QueueChanged?.Invoke(this, eventArgs);
		}

		public IEnumerator<RegisterToken> GetEnumerator()
		{
			lock (this.SyncRoot)
			{
				return this.tokens.ToReadOnlyCollection().GetEnumerator();
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
			=> this.GetEnumerator();

		private (RegisterToken, int) WithPriority(RegisterToken token)
		{
			return (token, this.priorityEvaluator(token));
		}
		#region EvArgs

		public event NotifyQueueChangedEventHandler QueueChanged;
		private readonly object syncRoot;

		#endregion
	}
}
