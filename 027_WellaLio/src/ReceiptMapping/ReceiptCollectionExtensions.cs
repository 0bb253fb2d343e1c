/*
 * Wraps item and payment sequences in the ReceiptItems and ReceiptPayments collection types, so
 * mapping code can convert them inline, as ReceiptRequestExtensions does through the
 * null-conditional operator.
 */
using System.Collections.Generic;
using WellaLio;
using WellaLio.Core.Data;

namespace ReceiptMapping
{
    internal static class ReceiptCollectionExtensions
    {
        public static ReceiptItems ToReceiptItems(this IEnumerable<ReceiptItem> receiptItems)
        {
            return new ReceiptItems(receiptItems);
        }

        public static ReceiptPayments ToReceiptPayments(this IEnumerable<ReceiptPayment> receiptPayments)
        {
            return new ReceiptPayments(receiptPayments);
        }
    }
}
