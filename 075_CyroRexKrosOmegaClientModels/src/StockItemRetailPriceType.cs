/*
 * Whether a retail price includes VAT, with export codes -1 and 0.
 */
using CyroRex.KrosOmegaClient.Attributes;

namespace CyroRex.KrosOmegaClient.Models
{
    public enum StockItemRetailPriceType : short
    {
        [ExportValue("-1")]
        WithVAT = -1,

        [ExportValue("0")]
        WithoutVAT = 0
    }
}
