/*
 * Accounting types for stock transfers, with two-letter export codes that the converter maps back.
 */
using CyroRex.KrosOmegaClient.Attributes;

namespace CyroRex.KrosOmegaClient.Models
{
    public enum StockTransferAccountingType
    {
        [ExportValue("PT")]
        ReceivingGoods = 0,

        [ExportValue("PM")]
        ReceivingMaterial = 1,

        [ExportValue("PI")]
        StockTakingOverage = 2
    }
}
