/*
 * Maps stock item types from the Kros client to point-of-sale PLU types and back. Service maps to
 * Service. Every other value, including any added later, maps to the stock-item or product case
 * through the default branch.
 */
using CyroRex.KrosOmegaClient.Models;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.Converters
{
    class PluTypeConverter
    {
        public static PluType Convert(StockItemType type)
        {
            switch (type)
            {
                case StockItemType.Service:
                    return PluType.Service;

                case StockItemType.Product:
                // Unlisted enum values are treated as products, so this never throws.
                default:
                    return PluType.StockItem;
            }
        }

        public static StockItemType Convert(PluType pluType)
        {
            switch (pluType)
            {
                case PluType.Service:
                    return StockItemType.Service;

                case PluType.StockItem:
                // Any PLU type other than Service becomes a Product.
                default:
                    return StockItemType.Product;
            }
        }
    }
}
