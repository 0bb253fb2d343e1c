/*
 * Base class for deposit and withdrawal receipts: it rejects every other receipt type at
 * construction and blanks the item list, VAT summary, change and barcode sections. Only the
 * remaining sections drawn by ReceiptPrinter appear on these receipts.
 */
using System.Collections.Generic;

using App.Text;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using WellaLio;

namespace App.Receipts.Printing
{
    internal abstract class CreditReceiptPrinterBase : ReceiptPrinter
    {
        // Constructors
        public CreditReceiptPrinterBase(PrintJob2<ReceiptPrintContext> context)
            : base(context)
        {
            ReceiptType type = context.Context.Request.Data.ReceiptType;
            // For example, a Deposit or Withdraw request passes, while CashRegister or Invoice
            // throws ArgumentException after the ReceiptPrinter constructor has already run with
            // the same context.
            if (type != ReceiptType.Deposit && type != ReceiptType.Withdraw)
            {
                throw new System.ArgumentException(StringTable.GetString182(), StringTable.GetString74());
            }
        }

        // Methods
        protected override void PrintItems(IReadOnlyList<ReceiptItem> list, bool totals)
        {
            // NOTE Intentionally empty
        }

        protected override void PrintVatSummary(IReadOnlyList<ReceiptItem> list, VatRatesTaxSummary details)
        {
            // NOTE Intentionally empty
        }

        protected override void PrintChange(Amount total)
        {
            // NOTE Intentionally empty
        }

        protected override void PrintBarcode(ReceiptPrintContext context)
        {
            // NOTE Intentionally empty
        }
    }
}
