using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyroRex.Collections.Comparers;
using CyroRex.Collections.Extensions;
using CyroRex.Data;

namespace CyroRex.mPOS.Core.Models
{
	/// <summary>
	/// Barcode list whose equality ignores order, so {"a","b"} equals {"b","a"}.
	/// </summary>
	public sealed class PluCodes : Collection<string>, IDeepCloneable<PluCodes>
	{
		#region Public Methods

		public override bool Equals(object obj)
		{
			return Equals(obj as PluCodes);
		}

		/// <summary>
		/// Order-insensitive comparison through barCodesComparer; a plain IEnumerable&lt;string&gt;
		/// can be compared as well as another PluCodes.
		/// </summary>
		public bool Equals(IEnumerable<string> other)
		{
			return barCodesComparer.Equals(this, other);
		}

		/// <summary>
		/// The same reference, including both null, is equal. Exactly one null is not equal.
		/// </summary>
		public static bool operator ==(PluCodes item1, PluCodes item2)
		{
			if (object.ReferenceEquals(item1, item2))
				return true;

			if (object.ReferenceEquals(item1, null) ||
				object.ReferenceEquals(item2, null))
				return false;

			return item1.Equals(item2);
		}

		public static bool operator !=(PluCodes item1, PluCodes item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			return barCodesComparer.GetHashCode(this);
		}

		#region IDeepCloneable

		/// <summary>
		/// Performs a deep clone of object.
		/// </summary>
		/// <returns>Deep cloned object.</returns>
		public PluCodes DeepClone()
		{
			// Strings are immutable, so copying the items into a new list is enough for an independent clone.
			return new PluCodes(this.ToList());
		}

		/// <summary>
		/// Performs a deep clone of object.
		/// </summary>
		/// <returns>Deep cloned object.</returns>
		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion

		#endregion

		#region Constructors

		public PluCodes() { }

		public PluCodes(IList<string> list)
			: base(list) { }

		#endregion

		private static readonly CollectionComparer<string> barCodesComparer = new CollectionComparer<string>(CollectionOrderComparision.Irrespective);
	}
}
