/*
 * Accumulates sale statistics from purchase contexts into analytical groups. The constructor
 * builds one group per configured analytical group, in configuration order, and appends an
 * uncategorized fallback group last. Each added stock transfer's source PLUs are routed by article
 * category label to the first group that accepts them. Counters track transfers, items and
 * tickets.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.SaleStats.Configuration;
using CyroRex.Portos.Link.ExportModules.SaleStats.Services;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Models
{
    internal sealed class SaleStats
    {
        private readonly IArticleCategoryHelper articleCategoryHelper;
        private readonly UncategorizedSaleStatsAnalyticalGroup fallbackGroup;

        public SaleStats(IAnalyticalGroups analyticalGroups, IArticleCategoryHelper articleCategoryHelper, ISaleStatsOptions options, string domesticCurrencyLabel)
        {
            this.articleCategoryHelper = articleCategoryHelper ?? throw new ArgumentNullException(nameof(articleCategoryHelper));
            this.Options = options ?? throw new ArgumentNullException(nameof(options));

            if (analyticalGroups is null)
            {
                throw new ArgumentNullException(nameof(analyticalGroups));
            }

            // Every configured group shares the same category helper and domestic currency. The
            // fallback group is also kept in a field so that PLUs without a resolved label can be
            // sent to it directly.
            var groups = analyticalGroups.Select(i => new SaleStatsAnalyticalGroup(i, articleCategoryHelper, domesticCurrencyLabel)).ToList<ISaleStatsAnalyticalGroup>();
            groups.Add(
                this.fallbackGroup = new UncategorizedSaleStatsAnalyticalGroup("Nezaradené", domesticCurrencyLabel));

            this.Groups = groups;
        }

        public IReadOnlyList<ISaleStatsAnalyticalGroup> Groups { get; }
        public ISaleStatsOptions Options { get; }

        public int StockTransfersCount { get; private set; }

        public int StockTransferItemsCount { get; private set; }

        public int TicketsCount { get; private set; }

        public void Add(PurchaseContext purchaseContext)
        {
            if (purchaseContext is null)
            {
                throw new ArgumentNullException(nameof(purchaseContext));
            }

            // The ticket is counted before the stock transfer is processed, so a transfer that
            // later throws still leaves its ticket counted.
            this.Add(purchaseContext.Ticket);
            this.Add(purchaseContext.StockTransfer);
        }

        private void Add(StockTransfer stockTransfer)
        {
            if (stockTransfer is null)
            {
                throw new ArgumentNullException(nameof(stockTransfer));
            }

            var stockTransferType = stockTransfer.Type;

            if (stockTransferType != StockTransferType.Sale &&
                stockTransferType != StockTransferType.Outcome &&
                stockTransferType != StockTransferType.Invoice)
            {
                throw new NotImplementedException("Only stock transfer of 'Sale' 'Outcome' or 'Invoice' type is expected.");
            }

            var stockTransferDiscountRate = stockTransfer.DiscountRate;

            foreach (var item in stockTransfer.Items)
            {
                if (item.SourcePlu is not null)
                {
                    this.AddSourcePlu(item.SourcePlu, stockTransferDiscountRate);
                }

                // An item with a destination PLU throws after its source PLU has already been
                // added, and before the item counter is incremented.
                if (item.DestinationPlu is not null)
                {
                    throw new NotImplementedException();
                }

                this.StockTransferItemsCount++;
            }

            this.StockTransfersCount++;
        }

        private void AddSourcePlu(StockTransferItemPlu plu, decimal stockTransferDiscountRate)
        {
            // A PLU that resolves to a label is offered to each group in order, and the first
            // acceptance stops the search. The fallback is last in Groups and always accepts, so
            // such a PLU is never dropped.
            if (this.articleCategoryHelper.TryGetArticleCategoryLabel(plu, out var articleCategoryLabel))
            {
                foreach (var group in this.Groups)
                {
                    if (group.TryAddSourcePlu(plu, stockTransferDiscountRate, articleCategoryLabel))
                    {
                        return;
                    }
                }
            }

            // Reached only when the helper does not find the PLU. The label is then null, and the
            // fallback files the PLU under its unknown-category label.
            this.fallbackGroup.TryAddSourcePlu(plu, stockTransferDiscountRate, articleCategoryLabel);
        }

        private void Add(Ticket ticket)
        {
            if (ticket is null)
            {
                return;
            }

            this.TicketsCount++;
        }
    }

}
