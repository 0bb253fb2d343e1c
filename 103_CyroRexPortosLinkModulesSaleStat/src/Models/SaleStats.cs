/*
 * Aggregates sale-type stock transfers into analytical groups. Add and AddRange take purchase
 * contexts, count tickets, transfers and items, and route each source PLU through
 * IArticleCategoryHelper. Categories with tags feed one group per tag; everything else lands in a
 * fallback group created in the constructor. Groups hold article categories, which hold per-PLU
 * totals, so revenue and cost are summed bottom-up when read.
 */
using CyroRex.Portos.Core;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.SaleStats.Services;
using CyroRex.Portos.Link.Modules.SaleStats.Services.Calculation;

namespace CyroRex.Portos.Link.Modules.SaleStats.Models;

internal sealed class SaleStats : IReadOnlySaleStats
{
    private readonly List<ISaleStatsAnalyticalGroup> groups;

    private readonly IArticleCategoryHelper articleCategoryHelper;
    private readonly ISaleStatsAnalyticalGroup fallbackGroup;
    private readonly string domesticCurrencyLabel;

    public SaleStats(IArticleCategoryHelper articleCategoryHelper, ISaleStatsOptions options, string domesticCurrencyLabel)
    {
        if (string.IsNullOrWhiteSpace(domesticCurrencyLabel))
        {
            throw new ArgumentException("'domesticCurrencyLabel' cannot be null or whitespace.", nameof(domesticCurrencyLabel));
        }

        this.articleCategoryHelper = articleCategoryHelper ?? throw new ArgumentNullException(nameof(articleCategoryHelper));
        Options = options ?? throw new ArgumentNullException(nameof(options));
        this.domesticCurrencyLabel = domesticCurrencyLabel;
        // The fallback group is created first, so it is always at index 0 of Groups. Tag groups
        // follow in the order their tags are first met.
        fallbackGroup = new SaleStatsAnalyticalGroup("Nezaradené", domesticCurrencyLabel);
        groups = new() { fallbackGroup };
    }


    public IReadOnlyList<IReadOnlySaleStatsAnalyticalGroup> Groups => groups;

    public ISaleStatsOptions Options { get; }

    public int StockTransfersCount { get; private set; }

    public int StockTransferItemsCount { get; private set; }

    public int TicketsCount { get; private set; }

    public SaleStats AddRange(IEnumerable<PurchaseContext> purchaseContexts)
    {
        if (purchaseContexts is null)
        {
            throw new ArgumentNullException(nameof(purchaseContexts));
        }

        foreach (var purchaseContext in purchaseContexts)
        {
            Add(purchaseContext);
        }

        return this;
    }

    public SaleStats Add(PurchaseContext purchaseContext)
    {
        if (purchaseContext is null)
        {
            throw new ArgumentNullException(nameof(purchaseContext));
        }

        // The ticket is counted before the transfer is processed, so a transfer that throws still
        // leaves its ticket counted. Tickets are not deduplicated, so one ticket shared by two
        // contexts counts twice.
        Add(purchaseContext.Ticket);
        Add(purchaseContext.StockTransfer);
        return this;
    }

    void Add(Ticket? ticket)
    {
        if (ticket is null)
        {
            return;
        }

        TicketsCount += 1;
    }

    void Add(StockTransfer stockTransfer)
    {
        if (stockTransfer is null)
        {
            throw new ArgumentNullException(nameof(stockTransfer));
        }

        // Any other transfer type throws NotImplementedException. Transfers processed before it
        // stay aggregated.
        if (stockTransfer.Type != StockTransferType.Sale && stockTransfer.Type != StockTransferType.Outcome && stockTransfer.Type != StockTransferType.Invoice)
        {
            throw new NotImplementedException("Only stock transfer of 'Sale' 'Outcome' or 'Invoice' type is expected.");
        }

        var stockTransferDiscountRate = stockTransfer.DiscountRate;

        foreach (var stockTransferItem in stockTransfer.Items)
        {
            if (stockTransferItem.SourcePlu is not null)
            {
                AddSourcePlu(stockTransferItem.SourcePlu, stockTransferDiscountRate);
            }

            // An item with a destination PLU throws after its source PLU has already been added,
            // and before the item is counted.
            if (stockTransferItem.DestinationPlu is not null)
            {
                throw new NotImplementedException();
            }

            StockTransferItemsCount++;
        }

        StockTransfersCount++;
    }

    void AddSourcePlu(StockTransferItemPlu sourcePlu, DiscountRate stockTransferDiscountRate)
    {
        if (articleCategoryHelper.TryGetArticleCategoryLabel(sourcePlu, out var articleCategoryLabel))
        {
            if (articleCategoryHelper.TryGetArticleCategory(articleCategoryLabel, out var articleCategory))
            {
                // A category with several tags adds the same PLU to each tag's group, so one sale
                // appears in every one of those groups.
                if (articleCategory.Tags?.Any() is true)
                {
                    foreach (var tag in articleCategory.Tags)
                    {
                        var group = GetOrCreateGroupForTag(tag);
                        group.TryAddSourcePlu(sourcePlu, stockTransferDiscountRate, articleCategory);
                    }
                    return;
                }

                fallbackGroup.TryAddSourcePlu(sourcePlu, stockTransferDiscountRate, articleCategory);
                return;
            }
            else
            {
                // The label was found but no category exists for it, so the label doubles as the
                // description in the fallback group.
                fallbackGroup.TryAddSourcePlu(sourcePlu, stockTransferDiscountRate, articleCategoryLabel, articleCategoryLabel);
                return;
            }
        }

        // No label at all: the PLU goes into the fallback group under a placeholder label and
        // description.
        fallbackGroup.TryAddSourcePlu(sourcePlu, stockTransferDiscountRate, "???", "(Neznáma tovarová skupina)");
    }

    /// <summary>
    /// Groups are looked up by exact name. A tag equal to the fallback group's name reuses the
    /// fallback group rather than creating a second one.
    /// </summary>
    ISaleStatsAnalyticalGroup GetOrCreateGroupForTag(string tag)
    {
        var group = groups.FirstOrDefault(i => i.Name == tag);

        if (group is null)
        {
            groups.Add(group = new SaleStatsAnalyticalGroup(tag, domesticCurrencyLabel));
        }

        return group;
    }
}
