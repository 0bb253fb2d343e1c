/*
 * Turns a two-letter code back into a StockTransferAccountingType, using the same codes the enum
 * carries.
 */
using System;

namespace CyroRex.KrosOmegaClient.Models
{
    internal class StockTransferAccountingTypeConverter
    {
        public static StockTransferAccountingType? Convert(string rawValue)
        {
            // Matching is exact and case-sensitive; null, lowercase or unknown codes give null
            // instead of throwing.
            switch (rawValue)
            {
                case "PT":
                    return StockTransferAccountingType.ReceivingGoods;
                case "PM":
                    return StockTransferAccountingType.ReceivingMaterial;
                case "PI":
                    return StockTransferAccountingType.StockTakingOverage;
                default:
                    return null;
            }
        }
    }
}
