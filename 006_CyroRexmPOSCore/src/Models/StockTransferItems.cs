/*
 * List of transfer items with a lookup by item id.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class StockTransferItems : List<StockTransferItem>
    {
        public StockTransferItems() : base()
        {
        }

        public StockTransferItems(IEnumerable<StockTransferItem> items) : base(items)
        {
        }

        /// <summary>
        /// Returns null when nothing matches and throws if two items share the id; items with a
        /// null Id never match.
        /// </summary>
        public StockTransferItem GetByIdOrDefault(uint id) => this.SingleOrDefault(i => i.Id == id);
    }
}
