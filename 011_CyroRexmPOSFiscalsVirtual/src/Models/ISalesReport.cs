/*
 * Exposes the totals of a sales report as read-only values. Cash transfers, discounts, negative
 * entries, returns and negative items each get a Money amount and a uint count. Tickets get only a
 * count, and VAT is summarised per category.
 */
using CyroRex.Math;

namespace CyroRex.mPOS.Fiscals.Virtual.Models
{
    internal interface ISalesReport
    {
        Money CashTransferBalance { get; }
        uint CashTransfersCount { get; }
        uint TicketsCount { get; }
        Money DiscountAmount { get; }
        uint DiscountCount { get; }
        Money NegativeAmount { get; }
        uint NegativeCount { get; }
        Money ReturnAmount { get; }
        uint ReturnCount { get; }
        Money TotalNegativeItemsAmount { get; }
        uint TotalNegativeItemsCount { get; }
        VatCategoriesSummary VatSummary { get; }
    }
}
