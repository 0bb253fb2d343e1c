/*
 * Holds the identity of a record just added to a daily sales report: its number within the report,
 * the report's number, its close time and the fiscal memory serial number. Both numbers must be
 * non-zero.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    using System;
    using CyroRex.mPOS.Core.Models;

    internal sealed class FiscalClosedRecordInfo : IFiscalClosedRecordInfo
    {
        public FiscalClosedRecordInfo(uint recordNumber,
            uint dailySalesReportNumber,
            DateTime recordCloseDate,
            string fiscalMemorySerialNumber)
        {
            // Numbering starts at 1 for records and reports alike, so zero is rejected.
            if (recordNumber == 0)
            {
                throw new ArgumentOutOfRangeException("recordNumber");
            }

            if (dailySalesReportNumber == 0)
            {
                throw new ArgumentOutOfRangeException("dailySalesReportNumber");
            }

            RecordNumber = recordNumber;
            DailySalesReportNumber = dailySalesReportNumber;
            RecordCloseDate = recordCloseDate;
            FiscalMemorySerialNumber = fiscalMemorySerialNumber;
        }
        public uint RecordNumber { get; }
        public uint DailySalesReportNumber { get; }
        public DateTime RecordCloseDate { get; }
        public string FiscalMemorySerialNumber { get; }
    }
}
