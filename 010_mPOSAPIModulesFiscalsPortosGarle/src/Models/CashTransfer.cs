/*
 * Immutable record of one cash deposit or withdrawal from a closed fiscal record. All values are
 * fixed in the constructor, and the transfer type is derived from the amount.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    using System;
    using CyroRex.Math;
    using CyroRex.mPOS.Core.Models;

    internal class CashTransfer : ICashTransfer, IFiscalClosedRecordInfo
    {
        public CashTransfer(Money amount, DateTime recordCloseDate, uint dsrNumber, uint recordNumber, string fiscalMemorySerialNumber)
        {
            this.Amount = amount;
            this.RecordCloseDate = recordCloseDate;
            this.DailySalesReportNumber = dsrNumber;
            this.RecordNumber = recordNumber;
            this.FiscalMemorySerialNumber = fiscalMemorySerialNumber;
        }

        public DateTime RecordCloseDate { get; }

        public uint RecordNumber { get; }

        public uint DailySalesReportNumber { get; }

        public Money Amount { get; }

        public string FiscalMemorySerialNumber { get; }

        /// <summary>
        /// The sign of Amount decides the type: zero or more is a deposit, so a zero transfer
        /// counts as a deposit, while -50.00 gives a withdrawal.
        /// </summary>
        public CashTransferType Type => this.Amount.Amount >= decimal.Zero
            ? CashTransferType.Deposit
            : CashTransferType.Withdrawal;
    }
}
