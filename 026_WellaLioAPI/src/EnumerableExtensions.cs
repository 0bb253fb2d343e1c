/*
 * Extension helpers that turn receipt item and payment DTO sequences into their model collections
 * through each element's conversion method, and that sum payment amounts or item prices.
 */
#nullable enable
using WellaLio.API.DTOs;
namespace WellaLio.API;

internal static class EnumerableExtensions
{
    public static ReceiptItems ToModels(this IEnumerable<ReceiptItemDTO> self)
    {
        if (self == null)
        {
            throw new ArgumentNullException(nameof(self));
        }

        // The sequence is converted eagerly into a list, so each element's ToReceiptItem runs
        // here.
        var items = self.Select(i => i.ToReceiptItem())
            .ToList();

        return new ReceiptItems(items);
    }

    public static decimal GetTotalAmount(this IEnumerable<ReceiptPaymentDTO> self)
    {
        // An empty sequence sums to 0.
        return self.Sum(m => m.Amount);
    }

    public static decimal GetTotalAmount(this IEnumerable<ReceiptItemDTO> self)
    {
        return self.Sum(i => i.Price);
    }

    public static ReceiptPayments ToModels(this IEnumerable<ReceiptPaymentDTO> self)
    {
        if (self == null)
        {
            throw new ArgumentNullException(nameof(self));
        }

        var items = self.Select(i => i.ToReceiptPayment())
            .ToList();

        return new ReceiptPayments(items);
    }
}
