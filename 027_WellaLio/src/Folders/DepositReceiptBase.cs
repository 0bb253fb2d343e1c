/*
 * Limits the printer from ReceiptBodyBase, which suppresses items, VAT summary, totals and body,
 * to Deposit receipts, and titles their total with the DepositAmount resource.
 */
#nullable enable
using App.Printing;
using App.Serialization;
using WellaLio;
using WellaLio.Core.Data;

namespace Folders;

internal class DepositReceiptBase : ReceiptBodyBase
{
    public DepositReceiptBase(ReceiptPrintFormat formattingParameters) : base(formattingParameters)
    {
    }

    protected override string TotalAmountTitle => Resources.DepositAmount;

    protected override bool CheckReceiptType(ReceiptType receiptType)
    {
        return receiptType == ReceiptType.Deposit;
    }
}
