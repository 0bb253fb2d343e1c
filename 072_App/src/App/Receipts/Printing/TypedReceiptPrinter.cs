/*
 * Receipt printer that accepts only withdrawal receipts, rejecting any other receipt type at
 * construction with ArgumentException. It supplies a fixed title to the base printer through
 * GetTitle.
 */
using System;
using App.Text;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace App.Receipts.Printing
{
    internal class TypedReceiptPrinter : CreditReceiptPrinterBase
    {
        private readonly string _title;

        public TypedReceiptPrinter(PrintJob2<ReceiptPrintContext> job)
            : base(job)
        {
            if (job.Context.Request.Data.ReceiptType != ReceiptType.Withdraw)
            {
                throw new ArgumentException(StringTable.GetString190(), StringTable.GetString74());
            }
            _title = StringTable.GetString164();
        }

        protected override string GetTitle() => _title;
    }
}
