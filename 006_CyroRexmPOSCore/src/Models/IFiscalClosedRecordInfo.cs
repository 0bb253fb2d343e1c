/*
 * Identifies a closed fiscal record by its record number, daily sales report number, close time
 * and fiscal memory serial number.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System;

    public interface IFiscalClosedRecordInfo
    {
        uint RecordNumber { get; }
        uint DailySalesReportNumber { get; }
        DateTime RecordCloseDate { get; }
        string FiscalMemorySerialNumber { get; }
    }
}
