/*
 * Works out which credit transactions were appended to an original list. If the original
 * transactions appear in order within the new list, only the tail after the last match counts as
 * created; otherwise the whole new list counts as created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections;
using CyroRex.Portos.Core.Models.Primitives;

namespace CyroRex.Portos.Core.Models.Deltas
{
	public sealed class CustomerCreditTransactionsDelta
	{
		public CustomerCreditTransactionsDelta(IReadOnlyCustomerCreditTransactions originalTransactions,
			IReadOnlyCustomerCreditTransactions transactions,
			IEqualityComparer<CustomerCreditTransaction> transactionComparer = null)
		{
			if (originalTransactions == null)
				throw new ArgumentNullException(nameof(originalTransactions));

			if (transactions == null)
				throw new ArgumentNullException(nameof(transactions));

			// With both lists empty, nothing is created.
			if (originalTransactions.Count == 0 && transactions.Count == 0)
			{
				this.Created = ReadOnlyCustomerCreditTransactions.Empty;
				return;
			}

			// A new list shorter than the original is rejected; an empty original accepts any
			// list.
			if (originalTransactions.Count > 0 && transactions.Count < originalTransactions.Count)
				throw new ArgumentException("Collection contains less items than original collection.", nameof(transactions));

			var matchingRanges = originalTransactions.IsSubsequenceOf(transactions, out var transactionMatchingRanges, transactionComparer);
			// When the originals cannot be matched in order within the new list, every transaction
			// in it is reported as created.
			if (!matchingRanges)
			{
				this.Created = transactions;
				return;
			}

			var lastMatchingRange = transactionMatchingRanges.Last();
			// Example: 3 originals matched up to index 2 of a 5-item list give a created range of
			// indices 3 to 4; if the match already ends at the last index, nothing is created.
			if (lastMatchingRange.To == transactions.Count - 1)
			{
				this.Created = ReadOnlyCustomerCreditTransactions.Empty;
				return;
			}

			var newRanges = new Range<int>(lastMatchingRange.To + 1, transactions.Count - 1);
			this.Created = new ReadOnlyCustomerCreditTransactions(transactions.GetRange(newRanges));
		}

		public IReadOnlyCustomerCreditTransactions Created { get; }
	}
}
