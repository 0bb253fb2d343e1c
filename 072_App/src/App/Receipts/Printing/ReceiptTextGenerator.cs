using System;
using System.Collections.Generic;

using App.Text;
using EscPosRendering;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace App.Receipts.Printing;

/// <summary>
/// Base for Deposit and Withdraw receipt documents (as CreditReceiptPrinterBase is for the text printers): they
/// print no items, tax summary or barcode, because the overrides below are empty.
/// </summary>
internal abstract class ReceiptTextGenerator<T> : ReceiptPrinterBase<T> where T : IStreamWriter
{
    protected ReceiptTextGenerator(PrintSession<ReceiptPrintContext, T> session)
        : base(session)
    {
        ReceiptType type = session.Context.Request.Data.ReceiptType;
        if (type != ReceiptType.Deposit && type != ReceiptType.Withdraw)
        {
            throw new ArgumentException(StringTable.GetString182(), StringTable.GetString74());
        }
    }

    protected override void PrintItems(IReadOnlyList<ReceiptItem> items, bool taxPayer)
    {
        // NOTE Intentionally empty
    }

    protected override void PrintVatSummary(IReadOnlyList<ReceiptItem> items, VatRatesTaxSummary summary)
    {
        // NOTE Intentionally empty
    }

    protected override void PrintIdBarcode(ReceiptPrintContext context)
    {
        // NOTE Intentionally empty
    }
}
