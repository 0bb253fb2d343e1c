/*
 * Transfer direction, with export codes P for income and V for outcome.
 */
using CyroRex.KrosOmegaClient.Attributes;

namespace CyroRex.KrosOmegaClient.Models
{
    public enum StockTransferType
    {
        [ExportValue("P")]
        Income = 1,

        [ExportValue("V")]
        Outcome = 2
    }
}
