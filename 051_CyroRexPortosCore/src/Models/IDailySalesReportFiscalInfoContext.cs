/*
 * Bundles a daily sales report number with the fiscal memory serial number and the report's fiscal
 * info.
 */
using CyroRex.Portos.Core.Models.Primitives;

namespace CyroRex.Portos.Core.Models
{
    public interface IDailySalesReportFiscalInfoContext
    {
        DailySalesReportNumber Number { get; }
        string FiscalMemorySerialNumber { get; }
        DailySalesReportFiscalInfo FiscalInfo { get; }
    }
}
