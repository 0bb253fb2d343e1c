/*
 * Carries a closing result: the report number it applies to, a fiscal memory serial number and the
 * fiscal info. DailySalesReport.Close matches the number before taking the FiscalInfo.
 */
using System;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class DailySalesReportFiscalInfoContext : IDailySalesReportFiscalInfoContext
    {
        /// <summary>
        /// Stores all three values as given, without checks, so a null serial number or fiscal info
        /// is accepted.
        /// </summary>
        public DailySalesReportFiscalInfoContext(UInt32 dailySalesReportNumber, String fiscalMemorySerialNumber, DailySalesReportFiscalInfo fiscalInfo)
        {
            this.DailySalesReportNumber = dailySalesReportNumber;
            this.FiscalMemorySerialNumber = fiscalMemorySerialNumber;
            this.FiscalInfo = fiscalInfo;
        }

        public UInt32 DailySalesReportNumber { get; }

        public String FiscalMemorySerialNumber { get; }

        public DailySalesReportFiscalInfo FiscalInfo { get; }
    }
}
