using System.Linq;

namespace CyroRex.Portos.Core.Models
{
    public static class StockTakingItemsExtensions
    {
        /// <summary>
        /// A copy of the items and their PLUs, so changes to the copy do not reach the original.
        /// </summary>
        public static StockTakingItems DeepClone(this StockTakingItems self)
        {
            return new StockTakingItems(self.Select(i => new StockTakingItem
            {
                ExpectedQuantity = i.ExpectedQuantity,
                ActualQuantity = i.ActualQuantity,
                Plu = i.Plu is null ? null : new StockTakingItemPlu
                {
                    Name = i.Plu.Name,
                    Code = i.Plu.Code,
                    Codes = i.Plu.Codes?.DeepClone(),
                    StockName = i.Plu.StockName,
                    ArticleCategoryLabel = i.Plu.ArticleCategoryLabel,
                    Vat = i.Plu.Vat,
                    UnitPurchasePrice = i.Plu.UnitPurchasePrice,
                    UnitRetailPrice = i.Plu.UnitRetailPrice,
                },
            }));
        }
    }
}
