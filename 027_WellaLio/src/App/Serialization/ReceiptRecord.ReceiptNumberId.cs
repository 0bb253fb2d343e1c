using System.Diagnostics.CodeAnalysis;
using WellaLio.Core.Data;

namespace App.Serialization;

internal sealed partial record ReceiptRecord
{
    /// <summary>
    /// The receipt number within the year and month of the receipt's creation date; false when either is missing.
    /// </summary>
    private bool TryGetReceiptNumberId([NotNullWhen(true)] out ReceiptNumberId? receiptNumberId)
    {
        if (ReceiptNumber is { } number && CreateDate is { } createDate)
        {
            receiptNumberId = new ReceiptNumberId(createDate.Year, createDate.Month, number);
            return true;
        }

        receiptNumberId = null;
        return false;
    }
}
