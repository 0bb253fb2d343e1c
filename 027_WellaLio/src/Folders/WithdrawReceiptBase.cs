/*
 * Limits the printer from ReceiptBodyBase, which suppresses items, VAT summary, totals and body,
 * to Withdraw receipts, and titles their total with the WithdrawAmount resource.
 */
#nullable enable
using App.Printing;
using App.Serialization;
using WellaLio;
using WellaLio.Core.Data;

namespace Folders;

internal class WithdrawReceiptBase : ReceiptBodyBase
{
    public WithdrawReceiptBase(ReceiptPrintFormat formattingParameters) : base(formattingParameters)
    {
    }

    protected override string TotalAmountTitle => Resources.WithdrawAmount;

    protected override bool CheckReceiptType(ReceiptType receiptType)
    {
        return receiptType == ReceiptType.Withdraw;
    }
}
