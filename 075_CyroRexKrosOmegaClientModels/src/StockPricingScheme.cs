/*
 * Stock pricing schemes, with letter export codes P and F.
 */
using CyroRex.KrosOmegaClient.Attributes;

namespace CyroRex.KrosOmegaClient.Models
{
    public enum StockPricingScheme
    {
        [ExportValue("P")]
        Averaged = 0,

        [ExportValue("F")]
        FIFO = 1,
    }
}
