/*
 * Models for summing sales by analytical group, where each group names a set of article category
 * labels. AnalyticalGroupAmounts starts with one amount per configured group and accumulates money
 * by category label. For a label that no group lists, it creates an ad hoc group.
 * AnalyticalGroupStats bundles the result with the daily sales reports it covers and a timestamp.
 */
namespace CyroRex.Portos.Link.ExportModules.AnalyticalStats.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CyroRex.Math;
    using CyroRex.mPOS.Core.Models;

    /// <summary>
    /// Plain list of configured groups; the second constructor copies the given items.
    /// </summary>
    public class AnalyticalGroups : List<AnalyticalGroup>
    {
        public AnalyticalGroups()
        {

        }

        public AnalyticalGroups(IEnumerable<AnalyticalGroup> items)
            : base(items)
        {

        }
    }

    public class AnalyticalGroupAmounts : List<AnalyticalGroupAmount>
    {
        /// <summary>
        /// Seeds one amount per configured group in the given currency, keeping the configured
        /// order; an empty label is rejected just like a null one.
        /// </summary>
        public AnalyticalGroupAmounts(AnalyticalGroups analyticalGroups, string currencyLabel)
        {
            if (analyticalGroups == null)
            {
                throw new ArgumentNullException(nameof(analyticalGroups));
            }

            if (string.IsNullOrEmpty(currencyLabel))
            {
                throw new ArgumentNullException(nameof(currencyLabel));
            }

            foreach (var analyticalGroup in analyticalGroups)
            {
                var groupAmount = new AnalyticalGroupAmount(analyticalGroup, currencyLabel);
                this.Add(groupAmount);
            }
        }

        /// <summary>
        /// Adds the amount to every group that lists the category, so a category in two groups
        /// counts in both. If no group lists it, a new group named after the label is appended.
        /// Example: with Bar = {PIV, NEA}, AddAmount("PIV", 2) raises Bar by 2, AddAmount("XYZ", 3)
        /// appends group XYZ at 3, and a later AddAmount("XYZ", 1) finds that group and makes it 4.
        /// </summary>
        public void AddAmount(string articleCategoryLabel, CyroRex.Math.Money amount)
        {
            var items = this.GetItemsByArticleCategoryLabel(articleCategoryLabel);

            if (items.Length == 0)
            {
                this.CreateAmountForArticleCategoryLabel(articleCategoryLabel, amount);
            }
            else
            {
                foreach (var x in items)
                {
                    x.Amount += amount;
                }
            }
        }

        private AnalyticalGroupAmount[] GetItemsByArticleCategoryLabel(string articleCategoryLabel)
        {
            if (articleCategoryLabel == null)
            {
                throw new ArgumentNullException(nameof(articleCategoryLabel));
            }

            // Linear scan over all amounts, including groups created earlier by
            // CreateAmountForArticleCategoryLabel.
            return this.Where(i => i.AnalyticalGroup.ContainsArticleCategory(articleCategoryLabel))
                .ToArray();
        }

        private void CreateAmountForArticleCategoryLabel(string articleCategoryLabel, CyroRex.Math.Money initialAmount)
        {
            // The new group takes its currency from the amount itself, not from the currency
            // passed to the constructor.
            var groupAmount = new AnalyticalGroupAmount(
                new AnalyticalGroup
                {
                    ArticleCategories = new List<string> { articleCategoryLabel },
                    Name = articleCategoryLabel
                },
                initialAmount.CurrencyLabel);

            groupAmount.Amount = initialAmount;

            this.Add(groupAmount);
        }
    }

    public class AnalyticalGroup
    {
        public string Name { get; set; }

        public List<string> ArticleCategories { get; set; }

        public bool ContainsArticleCategory(string articleCategoryLabel)
        {
            // A group whose ArticleCategories is null matches nothing instead of throwing.
            return ArticleCategories?.Contains(articleCategoryLabel) ?? false;
        }

        public override string ToString()
        {
            // Null categories print as just the name and a colon, e.g. "Bar: ".
            return Name + ": " + string.Join(",", this.ArticleCategories ?? Enumerable.Empty<string>());
        }
    }

    public class AnalyticalGroupStats
    {
        public AnalyticalGroupStats(AnalyticalGroupAmounts amounts, DailySalesReport[] dailySalesReports, DateTime dateTime)
        {
            this.Amounts = amounts ?? throw new ArgumentNullException(nameof(amounts));
            this.DailySalesReports = dailySalesReports ?? throw new ArgumentNullException(nameof(dailySalesReports));
            this.DateTime = dateTime;
        }

        public AnalyticalGroupAmounts Amounts { get; }

        public DailySalesReport[] DailySalesReports { get; }

        public DateTime DateTime { get; }
    }

    public class AnalyticalGroupAmount
    {
        public AnalyticalGroupAmount(AnalyticalGroup analyticalGroup, string currencyLabel)
        {
            if (currencyLabel == null)
            {
                throw new ArgumentNullException(nameof(currencyLabel));
            }

            this.AnalyticalGroup = analyticalGroup ?? throw new ArgumentNullException(nameof(analyticalGroup));
            this.Amount = Money.Create(currencyLabel);
        }

        public AnalyticalGroup AnalyticalGroup { get; }

        public Money Amount { get; set; }

    }
}
