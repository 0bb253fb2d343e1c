/*
 * Holds an ordered list of customer cards with value equality and deep cloning. Equality and
 * hashing go to one static CollectionComparer built with CollectionOrderComparision.Respective.
 * DeepClone copies every card through its own DeepClone into a new list.
 */
using CyroRex.Collections.Comparers;
using CyroRex.Data;
using System.Collections.ObjectModel;

namespace CyroRex.Portos.Core.Models
{
	public sealed class CustomerCards : Collection<CustomerCard>, IDeepCloneable<CustomerCards>, IEquatable<CustomerCards>
	{
		public CustomerCards()
			: base()
		{
		}

		/// <summary>
		/// Collection&lt;T&gt; wraps the given list rather than copying it, so this instance shares
		/// storage with cards. Use DeepClone to get an independent copy.
		/// </summary>
		public CustomerCards(CustomerCards cards)
			: base(cards)
		{
		}

		public CustomerCards(IList<CustomerCard> cards)
			: base(cards)
		{
		}

		public override int GetHashCode()
		{
			return comparer.GetHashCode(this);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as CustomerCards);
		}

		public bool Equals(CustomerCards other)
		{
			return Equals(this, other);
		}

		public static bool Equals(CustomerCards left, CustomerCards right)
		{
			return comparer.Equals(left, right);
		}

		public CustomerCards DeepClone()
		{
			return new CustomerCards(this.Select(i => i.DeepClone()).ToList());
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		private static readonly CollectionComparer<CustomerCard> comparer = new(CollectionOrderComparision.Respective);
	}
}
