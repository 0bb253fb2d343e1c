/*
 * A cash transfer record whose direction is derived from the sign of its amount; its fiscal memory
 * serial number is always empty.
 */
using System;
using CyroRex.Math;

namespace CyroRex.mPOS.Fiscals.Virtual.Models
{
  internal class CashTransfer : ICashTransfer
  {
    public DateTime RecordCloseDate { get; set; }
    public uint RecordNumber { get; set; }
    public uint DailySalesReportNumber { get; set; }
    public Money Amount { get; set; }
    /// <summary>
    /// Zero amounts count as deposits.
    /// </summary>
    public CashTransferType Type
    {
      get { return (Amount.Amount >= decimal.Zero) ? CashTransferType.Deposit : CashTransferType.Withdrawal; }
    }

    string Core.Models.IFiscalClosedRecordInfo.FiscalMemorySerialNumber => string.Empty;
  }
}
