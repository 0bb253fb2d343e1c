/*
 * Stock item kinds; each export code is the member's own numeric value as text.
 */
using CyroRex.KrosOmegaClient.Attributes;

namespace CyroRex.KrosOmegaClient.Models
{
    public enum StockItemType
    {
        [ExportValue("0")]
        Unspecified = 0,

        [ExportValue("1")]
        Product = 1,

        [ExportValue("2")]
        Service = 2
    }
}
