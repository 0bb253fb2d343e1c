/*
 * Extension methods that wrap a sequence of receipt items or receipt payments in the matching
 * collection type, so LINQ results convert in one call.
 */
namespace WellaLio.Application.Extensions
{
    using System.Collections.Generic;
    using WellaLio.Core.Data;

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
