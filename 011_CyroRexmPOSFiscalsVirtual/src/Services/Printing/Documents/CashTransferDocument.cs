/*
 * Renders a cash deposit or withdrawal slip as printer bytes for the Document pipeline. The header
 * opens the drawer, then prints the record header, a separator and a title picked by transfer
 * type. The body prints one amount line. The printed name is fixed in the constructor.
 */
using System;
using System.Collections.Generic;
using CyroRex.ByteArray;
using CyroRex.EscPos;
using CyroRex.mPOS.Fiscals.Virtual.Models;

namespace CyroRex.mPOS.Fiscals.Virtual.Services.Printing.Documents
{
    internal class CashTransferDocument: Document
    {
        private readonly ICashTransfer cashTransfer;
        private readonly string documentName;

        private const string DepositHeader =       "                  VKLAD";
        private const string WithdrawalHeader =    "                  VÝBER";
        
        public CashTransferDocument(ICashTransfer cashTransfer)
        {
            this.cashTransfer = cashTransfer
                ?? throw new ArgumentNullException(nameof(cashTransfer));

            this.documentName = $"Cash transfer #{cashTransfer.RecordNumber} - {cashTransfer.Type}";
        }

        public override string Name
            => this.documentName;

        protected override IEnumerable<byte> GetHeader()
        {
            var bytes = new ByteCollection(Document.Encoding);

            // Any type other than Deposit gets the withdrawal title; both titles keep their
            // leading spaces as printed.
            string typeTitle = this.cashTransfer.Type == CashTransferType.Deposit
                ? DepositHeader
                : WithdrawalHeader;
            
            // The drawer-open command comes first, so printing a transfer also opens the connected
            // drawer.
            bytes.AddRange(EscPosPrinter.OpenDrawer(DrawerConnector.ConnectorPin2, 50, 250))
                .AddLine(GetRecordHeader(this.cashTransfer))
                .AddLine(Separator)
                .AddLine(typeTitle)
                .AddLine();
            
            return bytes.GetBytes();
        }

        protected override IEnumerable<byte> GetBody()
        {
            var amount = this.cashTransfer.Amount;
            // The label is padded to 23 characters, the amount right-aligned in 14 with two
            // decimals and the currency put in 3, giving 42 characters; 1234.5 prints as 1,234.50.
            return new ByteCollection(Document.Encoding)
                .AddFormatLine(InvariantCulture, "{0, -23} {1, 14:N2} {2,3}", "SUMA:", amount.Amount, amount.CurrencyLabel)
                .GetBytes();
        }
    }
}
