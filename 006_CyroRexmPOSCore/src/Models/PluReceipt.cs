using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections.ObjectModel;
using CyroRex.Data;
using CyroRex.Data.Extensions;

namespace CyroRex.mPOS.Core.Models
{
	/// <summary>
	/// PLU Receipt is a collection of <see cref="PluReceiptItem"/>s.
	/// </summary>
	/// <see cref="PluReceiptItem"/>
	public sealed class PluReceipt : AsyncObservableCollection<PluReceiptItem>, IDeepCloneable<PluReceipt>
	{
		#region Constructors

		public PluReceipt() { }

		public PluReceipt(IList<PluReceiptItem> items)
			: base(items) { }

		#endregion

		#region Methods

		/// <summary>
		/// Perform deep clone of this and it's items.
		/// </summary>
		/// <returns>Deep cloned <see cref="PluReceipt"/></returns>
		public PluReceipt DeepClone()
		{
			// Each item is deep cloned, so editing a cloned item does not affect this receipt.
			return new PluReceipt(Items.DeepClone().ToList());
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion
	}
}
