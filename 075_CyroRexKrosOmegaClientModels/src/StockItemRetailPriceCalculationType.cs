/*
 * Retail price calculation types stored as short; the export codes match the numeric values, and
 * no members exist for 3 or 4.
 */
using CyroRex.KrosOmegaClient.Attributes;

namespace CyroRex.KrosOmegaClient.Models
{
    public enum StockItemRetailPriceCalculationType : short
    {
        [ExportValue("0")]
        AverageWithMargin = 0,

        [ExportValue("1")]
        FIFOWithMargin = 1,

        [ExportValue("2")]
        Fixed = 2,

        [ExportValue("5")]
        FixedInForeignCurrency = 5
    }
}
