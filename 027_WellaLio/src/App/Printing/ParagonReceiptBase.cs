/*
 * Selects the CashRegister and Paragon receipt types for the shared receipt printer and overrides
 * nothing else, so all of their printing comes from ReceiptPrinterBase.
 */
#nullable enable
using Conversions;
using Folders;
using WellaLio;
using WellaLio.Core.Data;

namespace App.Printing;

internal class ParagonReceiptBase : ReceiptPrinterBase
{
    public ParagonReceiptBase(ReceiptPrintFormat formattingParameters) : base(formattingParameters)
    {
    }

    protected override bool CheckReceiptType(ReceiptType receiptType)
    {
        return receiptType == ReceiptType.CashRegister || receiptType == ReceiptType.Paragon;
    }
}
