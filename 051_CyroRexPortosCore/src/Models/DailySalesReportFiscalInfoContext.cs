/*
 * Bundles one daily sales report's number, the serial number of its fiscal memory and its fiscal
 * info, set once through the constructor and exposed read-only through the interface.
 */
using CyroRex.Portos.Core.Models.Primitives;

namespace CyroRex.Portos.Core.Models;

public sealed class DailySalesReportFiscalInfoContext : IDailySalesReportFiscalInfoContext
{
    public DailySalesReportFiscalInfoContext(
        DailySalesReportNumber number,
        string fiscalMemorySerialNumber,
        DailySalesReportFiscalInfo fiscalInfo)
    {
        Number = number;
        FiscalMemorySerialNumber = fiscalMemorySerialNumber;
        FiscalInfo = fiscalInfo;
    }

    public DailySalesReportNumber Number { get; }
    public string FiscalMemorySerialNumber { get; }
    public DailySalesReportFiscalInfo FiscalInfo { get; }
}
