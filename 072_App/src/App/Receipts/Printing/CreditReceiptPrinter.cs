/*
 * Credit receipt printer for deposits only, with a title read from the string table once at
 * construction and returned on every GetTitle call.
 */
using System;

using App.Text;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace App.Receipts.Printing
{
    internal class CreditReceiptPrinter : CreditReceiptPrinterBase
    {
        // Fields
        private readonly string title;

        public CreditReceiptPrinter(PrintJob2<ReceiptPrintContext> context)
            : base(context)
        {
            ReceiptPrintContext print = context.Context;
            
            ReceiptType type = print.Request.Data.ReceiptType;
            // The base constructor already admits Deposit and Withdraw, so this second check is
            // what rejects Withdraw; any other type fails earlier with the base message.
            if (type != ReceiptType.Deposit)
            {
                throw new  ArgumentException(StringTable.GetString189(), StringTable.GetString74());
            }
            
            title = StringTable.GetString163();
        }

        // Methods
        protected override string GetTitle()
        {
            return title;
        }
    }
}
