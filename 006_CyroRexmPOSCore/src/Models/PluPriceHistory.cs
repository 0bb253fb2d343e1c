/*
 * Holds a PLU's retail price history entries in an observable collection that can be deep cloned.
 */
using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections.ObjectModel;
using CyroRex.Data;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class PluPriceHistory : AsyncObservableCollection<PluPriceHistoryItem>, IDeepCloneable<PluPriceHistory>
	{
		#region Constructors

		public PluPriceHistory() { }

		public PluPriceHistory(IList<PluPriceHistoryItem> items)
			: base(items) { }

		#endregion
		
		#region Methods

		/// <summary>
		/// Perform deep clone of this (and all containing) items.
		/// </summary>
		/// <returns>New cloned item.</returns>
		public PluPriceHistory DeepClone()
		{
			// Copying the entries into a new list is enough, since each entry is an immutable
			// struct copied by value.
			return new PluPriceHistory(this.Items.ToList());
		}

		#region Explicit IDeepCloneable implementation

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion

		#endregion
	}
}
