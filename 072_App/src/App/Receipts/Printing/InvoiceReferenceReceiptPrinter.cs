/*
 * Prints a receipt that refers to an invoice and accepts only Invoice and InvoiceParagon requests.
 * Items and the VAT summary are left out, so the body is the invoice number line followed by what
 * ReceiptPrinter prints as the total.
 */
using System;
using System.Collections.Generic;

using App.Text;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using WellaLio;

namespace App.Receipts.Printing
{
    internal class InvoiceReferenceReceiptPrinter : ReceiptPrinter
    {
        // Constructors
        public InvoiceReferenceReceiptPrinter(PrintJob2<ReceiptPrintContext> context) 
            : base(context)
        {
            ReceiptType type = context.Context.Request.Data.ReceiptType;
            if (type != ReceiptType.Invoice && type != ReceiptType.InvoiceParagon)
            {
                throw new ArgumentException(StringTable.GetString185(), StringTable.GetString74());
            }
        }

        // Methods
        protected override void PrintItems(IReadOnlyList<ReceiptItem> list, bool totals)
        {
            // NOTE Intentionally empty
        }
        
        protected override void PrintTotal(Amount total)
        {
            ReceiptPrintContext print = GetContext();
            InvoiceNumber number = print.Request.Data.InvoiceNumber;

            ITextPrinter engine = Printer;
            // Pending output is flushed before the invoice number line is written, and
            // base.PrintTotal then prints the total directly after that line.
            engine.Flush();
            // The InvoiceNumber is formatted into a string-table pattern and wrapped to the
            // printer's line width.
            engine.WrapLines(string.Format(StringTable.GetString186(), number));
            
            base.PrintTotal(total);
        }

        protected override void PrintVatSummary(IReadOnlyList<ReceiptItem> list, VatRatesTaxSummary details)
        {
            // NOTE Intentionally empty
        }
    }
}
