/*
 * List of VAT incomes compared as a multiset. Equality and the hash use an order-irrespective
 * collection comparer, so the same incomes in any order count as equal. DeepClone clones each
 * income into a new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections.Comparers;
using CyroRex.Data;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class VatIncomes : List<VatIncome>, IDeepCloneable<VatIncomes>
	{
		private static readonly CollectionComparer<VatIncome> vatIncomesComparer =
			new CollectionComparer<VatIncome>(CollectionOrderComparision.Irrespective);

		public VatIncomes()
		{
		}

		public VatIncomes(IList<VatIncome> list)
			: base(list)
		{
		}

		#region Equality

		public override bool Equals(object obj)
		{
			// The cast yields null for any other type, and the call binds to the IEnumerable
			// overload, which leaves null handling to the comparer.
			return this.Equals(obj as VatIncomes);
		}

		public bool Equals(IEnumerable<VatIncome> other)
		{
			return vatIncomesComparer.Equals(this, other);
		}

		public static bool operator ==(VatIncomes item1, VatIncomes item2)
		{
			if (ReferenceEquals(item1, item2)) { return true; }
			if (item1 is null || item2 is null) { return false; }

			return item1.Equals(item2);
		}

		public static bool operator !=(VatIncomes item1, VatIncomes item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			return vatIncomesComparer.GetHashCode(this);
		}

		#endregion

		#region IDeepCloneable

		public VatIncomes DeepClone()
		{
			// Select keeps the original order of the incomes.
			return new VatIncomes(this.Select(i => i.DeepClone()).ToList());
		}

		object IDeepCloneable.DeepClone()
		{
			return this.DeepClone();
		}

		#endregion
	}
}
