/*
 * Standard receipt printer whose only logic is the request type check: CashRegister and Paragon
 * are accepted, any other type throws ArgumentException, and ReceiptPrinter prints every section.
 */
using System;

using App.Text;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace App.Receipts.Printing
{
    internal class StandardReceiptPrinter : ReceiptPrinter
    {
        // Constructors
        public StandardReceiptPrinter(PrintJob2<ReceiptPrintContext> context)
            : base(context)
        {
            ReceiptType type = context.Context.Request.Data.ReceiptType;
            if (type != ReceiptType.CashRegister && type != ReceiptType.Paragon)
            {
                throw new ArgumentException(StringTable.GetString181(), StringTable.GetString74());
            }
        }
    }
}
