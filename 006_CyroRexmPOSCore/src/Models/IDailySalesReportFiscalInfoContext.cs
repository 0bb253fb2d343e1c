/*
 * Pairs a daily sales report number and fiscal memory serial number with that report's fiscal
 * info.
 */
namespace CyroRex.mPOS.Core.Models
{
    public interface IDailySalesReportFiscalInfoContext
    {
        uint DailySalesReportNumber { get; }
        string FiscalMemorySerialNumber { get; }

        DailySalesReportFiscalInfo FiscalInfo { get; }
    }
}
