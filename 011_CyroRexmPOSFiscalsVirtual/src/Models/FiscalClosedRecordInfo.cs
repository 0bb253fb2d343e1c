/*
 * Read-only record of a closed fiscal record, exposing through IFiscalClosedRecordInfo its number,
 * the daily sales report number, the close date and the fiscal memory serial number.
 */
using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.mPOS.Fiscals.Virtual.Models
{
	internal class FiscalClosedRecordInfo : IFiscalClosedRecordInfo
	{
		/// <summary>
		/// Values are stored exactly as passed and cannot change afterwards.
		/// </summary>
		public FiscalClosedRecordInfo(
			uint recordNumber,
			uint dailySalesReportNumber,
			DateTime recordCloseDate,
			string fiscalMemorySerialNumber)
		{
			DailySalesReportNumber = dailySalesReportNumber;
			FiscalMemorySerialNumber = fiscalMemorySerialNumber;
			RecordCloseDate = recordCloseDate;
			RecordNumber = recordNumber;
		}

		public uint DailySalesReportNumber { get; }

		public string FiscalMemorySerialNumber { get; }

		public DateTime RecordCloseDate { get; }

		public uint RecordNumber { get; }
	}
}
