/*
 * List of stock-taking items, with counts and checks computed over its contents on each read.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System.Collections.Generic;
    using System.Linq;

    public sealed class StockTakingItems : List<StockTakingItem>
    {
        public StockTakingItems()
            : base()
        {
        }

        public StockTakingItems(IEnumerable<StockTakingItem> items)
            : base(items)
        {
        }

        /// <summary>
        /// Any returns false on an empty list, and items without an actual quantity count as
        /// neither shortage nor surplus.
        /// </summary>
        public bool ContainsUnprovidedActualQuantity => this.Any(i => i.ActualQuantity == null);
        public bool ContainsInequalQuantity => this.Any(i => i.HasInequalQuantity);
        public int ShortageCount => this.Count(i => i.HasShortageQuantity);
        public int SurplusCount => this.Count(i => i.HasSurplusQuantity);
    }
}
