/*
 * Adds extension methods that wrap a sequence of receipt items or payments in the ReceiptItems and
 * ReceiptPayments collection types.
 */
using System.Collections.Generic;
using WellaLio.Core.Data;

namespace WellaLio.Application.Extensions
{
    internal static class IEnumerableExtensions
    {
        public static ReceiptItems ToReceiptItems(this IEnumerable<ReceiptItem> self)
        {
            return new ReceiptItems(self);
        }

        public static ReceiptPayments ToReceiptPayments(this IEnumerable<ReceiptPayment> self)
        {
            return new ReceiptPayments(self);
        }
    }
}
