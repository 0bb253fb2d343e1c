/*
 * Splits an original and a current set of customer cards into created cards, updated
 * original/current pairs and deleted cards, matching cards by serial number.
 */
using System;
using System.Collections.Generic;
using CyroRex.Validation;

namespace CyroRex.Portos.Core.Models.Deltas
{
	public sealed class CustomerCardsDelta
	{
		public CustomerCardsDelta(IReadOnlyCollection<CustomerCard> originalCards, IReadOnlyCollection<CustomerCard> cards)
		{
			// Cards are paired by ordinal, case-sensitive comparison of SerialNumber, so "ab" and
			// "AB" count as two different cards.
			var customerCardDelta = CollectionDelta.Create(originalCards, cards,
				c => c.SerialNumber,
				StringComparer.Ordinal);

			this.Created = customerCardDelta.Created;
			this.Updated = customerCardDelta.Updated;
			this.Deleted = customerCardDelta.Deleted;
		}

		public IReadOnlyCollection<CustomerCard> Created { get; }

		public IReadOnlyCollection<(CustomerCard original, CustomerCard Updated)> Updated { get; }

		public IReadOnlyCollection<CustomerCard> Deleted { get; }
	}
}
