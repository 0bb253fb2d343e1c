/*
 * One article category inside a group. It keeps one SaleStatsPlu per PLU id, merging repeated
 * sales of the same PLU into it. Revenue with and without VAT and cost are derived by summing
 * those PLU entries on each call. Label and description must be non-empty, and the currency label
 * non-whitespace.
 */
using CyroRex.Portos.Core;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.SaleStats.Models;

internal sealed class SaleStatsAnalyticalGroupArticleCategory : IReadOnlySaleStatsAnalyticalGroupArticleCategory, IProfitCalculable
{
    private readonly List<SaleStatsPlu> plus;
    private readonly string domesticCurrencyLabel;

    public SaleStatsAnalyticalGroupArticleCategory(string label, string description, string domesticCurrencyLabel)
    {
        if (string.IsNullOrEmpty(label))
        {
            throw new ArgumentException($"'{nameof(label)}' cannot be null or empty", nameof(label));
        }

        if (string.IsNullOrEmpty(description))
        {
            throw new ArgumentException($"'{nameof(description)}' cannot be null or empty", nameof(description));
        }

        if (string.IsNullOrWhiteSpace(domesticCurrencyLabel))
        {
            throw new ArgumentException("'domesticCurrencyLabel' cannot be null or whitespace", nameof(domesticCurrencyLabel));
        }

        Label = label;
        Description = description;
        this.domesticCurrencyLabel = domesticCurrencyLabel;
        plus = new List<SaleStatsPlu>();
    }

    public string Label { get; }

    public string Description { get; }

    public IReadOnlyList<IReadOnlySaleStatsPlu> Plus => plus;


    internal void AddSourcePlu(StockTransferItemPlu plu, DiscountRate stockTransferDiscountRate)
    {
        if (plu == null)
        {
            throw new ArgumentNullException(nameof(plu));
        }

        // Lookup is by PluId, so sales of the same PLU across different transfers accumulate into
        // one entry. A new entry is created only on first sight, and its constructor already
        // records this PLU.
        var pluId = plu.GetPluId();
        var pluStat = plus.FirstOrDefault(i => i.PluId == pluId);

        if (pluStat is not null)
        {
            pluStat.Add(plu, stockTransferDiscountRate);
            return;
        }

        var statItem = new SaleStatsPlu(plu, stockTransferDiscountRate);
        plus.Add(statItem);
    }

    public Price GetRevenueWithoutVat()
    {
        // Reads the running totals kept by each SaleStatsPlu, so the value reflects every Add made
        // so far.
        var items = Plus.Select(i => i.TotalRevenueWithoutVat);
        return items.SumOrCreateDefault(domesticCurrencyLabel);
    }

    public Price GetRevenueWithVat()
    {
        var items = Plus.Select(i => i.TotalRevenueWithVat);
        return items.SumOrCreateDefault(domesticCurrencyLabel);
    }

    public Price GetCostWithoutVat()
    {
        // Cost comes from each PLU's GetCostWithoutVat, which includes receipt ingredients, rather
        // than from a stored total.
        var items = Plus.Select(i => i.GetCostWithoutVat());
        return items.SumOrCreateDefault(domesticCurrencyLabel);
    }

    public bool IsEmpty()
    {
        return Plus.Count == 0;
    }
}
