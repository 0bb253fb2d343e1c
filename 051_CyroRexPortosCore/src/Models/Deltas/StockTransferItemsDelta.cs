/*
 * Pairs current stock transfer items with the originals by Id and yields one item delta each for a
 * created, updated or deleted item. Current items come first in their own order, followed by
 * originals that no current item matched, which are reported as deleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Validation.Extensions;

namespace CyroRex.Portos.Core.Models.Deltas
{
	public class StockTransferItemsDelta : IEnumerable<StockTransferItemDelta>
	{
		private readonly StockTransferItemDelta[] items;

		private StockTransferItemsDelta()
		{
			this.items = Array.Empty<StockTransferItemDelta>();
		}

		public StockTransferItemsDelta(StockTransferItems originalStockTransferItems, StockTransferItems stockTransferItems)
			: this()
		{
			// A null collection is treated as empty, so a new transfer yields only created items
			// and a deleted one only deleted items.
			originalStockTransferItems ??= new StockTransferItems();
			stockTransferItems ??= new StockTransferItems();

			// A working copy of the originals; each matched original is removed from it, and
			// whatever remains afterwards was deleted.
			var collectedStockTransferItems = new StockTransferItems(originalStockTransferItems);
			var stockTransferItemsDelta = new List<StockTransferItemDelta>();

			// Every original must carry an Id, because matching depends on it.
			var hasInvalidOriginalItemsId = originalStockTransferItems.Any(i => i.Id == null);
			if (hasInvalidOriginalItemsId)
				throw new ArgumentException("Collection of original stock transfer items contains stock transfer item without Id", nameof(originalStockTransferItems));

			foreach (var transfewItem in stockTransferItems)
			{
				StockTransferItem originalTransferItem = null;

				// An item whose Id is null or 0, or whose Id matches no original, gets a null
				// original and is reported as created.
				var hasTransferItemId = transfewItem.Id != null && transfewItem.Id != 0;
				if (hasTransferItemId)
				{
					originalTransferItem = originalStockTransferItems.GetByIdOrDefault(transfewItem.Id.Value);
					if (originalTransferItem != null)
						collectedStockTransferItems.Remove(originalTransferItem);
				}

				var itemDelta = new StockTransferItemDelta(transfewItem, originalTransferItem);
				stockTransferItemsDelta.Add(itemDelta);
			}

			// Example: originals with Ids 1 and 2 and current items with Ids 2 and 0 give an
			// update of 2, a new item, and a deletion of 1, in that order.
			foreach (var removedTransferItem in collectedStockTransferItems)
			{
				var itemDelta = new StockTransferItemDelta(null, removedTransferItem);
				stockTransferItemsDelta.Add(itemDelta);
			}

			this.items = stockTransferItemsDelta.ToArray();
		}

		public IEnumerator<StockTransferItemDelta> GetEnumerator() =>
			this.items.AsEnumerable().GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() =>
			this.GetEnumerator();
	}
}
