using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Math;

namespace CyroRex.mPOS.Core.Models.Deltas
{
	/// <summary>
	/// The stock changes that the item changes of a stock transfer make, one per product.
	/// </summary>
	public class PluIdsStockDelta : IEnumerable<PluIdStockDelta>
	{
		private readonly List<PluIdStockDelta> items = new List<PluIdStockDelta>();

		private PluIdsStockDelta()
		{
		}

		public int Count => this.items.Count;

		/// <summary>
		/// A destination product gains the quantity and the purchase price of its item and a source product loses
		/// them. A new item counts as it is, a removed item counts inverted, and a changed item counts as its removal
		/// and its new version.
		/// </summary>
		public static PluIdsStockDelta Create(StockTransferItemsDelta itemsDelta)
		{
			var result = new PluIdsStockDelta();

			foreach (var itemDelta in itemsDelta)
			{
				result.Add(itemDelta.Instance, 1);
				result.Add(itemDelta.OriginalInstance, -1);
			}

			return result;
		}

		private void Add(StockTransferItem item, int sign)
		{
			if (item == null)
				return;

			this.Add(item.DestinationPlu, sign);
			this.Add(item.SourcePlu, -sign);
		}

		private void Add(StockTransferItemPlu itemPlu, int sign)
		{
			if (itemPlu == null)
				return;

			var pluId = itemPlu.GetPluId();
			var value = (itemPlu.TotalPurchasePrice ?? Money.CreateZero(itemPlu.UnitRetailPrice.CurrencyLabel)) * sign;
			var quantity = itemPlu.Quantity * sign;

			var existing = this.items.FirstOrDefault(i => i.PluId == pluId);
			if (existing == null)
			{
				this.items.Add(new PluIdStockDelta(pluId, value, quantity));
			}
			else
			{
				existing.StockValueDelta += value;
				existing.StockQuantityDelta += quantity;
			}
		}

		public IEnumerator<PluIdStockDelta> GetEnumerator() => this.items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
	}
}
