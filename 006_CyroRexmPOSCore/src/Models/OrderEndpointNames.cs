/*
 * Holds a set of order endpoint names whose equality and hash ignore order, both computed by one
 * shared static comparer, so two lists with the same names in another order count as equal.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using CyroRex.Data;
using CyroRex.Collections;
using CyroRex.Collections.Comparers;
using CyroRex.Collections.Extensions;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class OrderEndpointNames : Collection<string>, IDeepCloneable<OrderEndpointNames>
	{
		private static readonly CollectionComparer<string> orderEnpointNamesComparer = new CollectionComparer<string>(CollectionOrderComparision.Irrespective);

		#region Constructors

		public OrderEndpointNames() : base()
		{

		}

		/// <summary>
		/// Collection&lt;T&gt; wraps the passed list rather than copying it, so changes through
		/// either one show in the other.
		/// </summary>
		public OrderEndpointNames(IList<string> list) : base(list)
		{

		}

		#endregion

		#region IEquatable Implementation

		public override bool Equals(object obj)
		{
			return Equals(obj as OrderEndpointNames);
		}

		public bool Equals(IEnumerable<string> other)
		{
			return orderEnpointNamesComparer.Equals(this, other);
		}

		public static bool operator ==(OrderEndpointNames item1, OrderEndpointNames item2)
		{
			if(ReferenceEquals(item1, item2)) {
				return true;
			}

			if(item1 is null || item2 is null) {
				return false;
			}

			return item1.Equals(item2);
		}

		public static bool operator !=(OrderEndpointNames item1, OrderEndpointNames item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Hashes through the same comparer as Equals, so lists with the same names in another
			// order hash alike.
			return orderEnpointNamesComparer.GetHashCode(this);
		}
		#endregion


		#region IDeepCloneable<OrderEndpointNames>

		public OrderEndpointNames DeepClone()
		{
			// Snapshot list, so the clone does not share storage with this list and can grow.
			return new OrderEndpointNames(this.ToList());
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
		#endregion
	}
}
