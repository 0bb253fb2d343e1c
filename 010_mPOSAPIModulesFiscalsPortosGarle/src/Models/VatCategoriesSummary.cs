/*
 * Holds one VAT summary per VAT category, built from a set of rates and a currency label, and
 * exposes VAT, base and gross totals across categories. Summaries are stored in category order, so
 * category k lives at index k minus 1. Add merges another summary with equal rates and currency by
 * adding gross amounts per category. VAT and base follow because each category summary derives
 * them from its amount.
 */
using CyroRex.Math.Extensions;
using CyroRex.mPOS.Core.Helpers;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Money = CyroRex.Math.Money;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    internal class VatCategoriesSummary : IEnumerable<VatCategorySummary>
    {
        private readonly VatCategorySummary[] items;

        public VatCategoriesSummary(VatRates rates, string currencyLabel)
        {
            if (rates is null)
            {
                throw new ArgumentNullException(nameof(rates));
            }

            var list = new List<VatCategorySummary>();
            // Creates categories 1 through rates.Length; VatRates always holds five rates,
            // matching the VatCategory range of 1 to 5.
            for (byte k = 1; k <= rates.Length; k++)
            {
                var category = new VatCategory(k);
                var rate = rates.GetRate(category);
                var item = new VatCategorySummary(category, rate, currencyLabel);
                list.Add(item);
            }

            items = list.ToArray();
            Rates = rates;
            CurrencyLabel = currencyLabel;
        }

        public string CurrencyLabel { get; }

        public VatRates Rates { get; }

        /// <summary>
        /// Totals are recomputed from the items on every read, so they reflect amounts changed
        /// through Add or through an item's Amount setter.
        /// </summary>
        public Money TotalVat => items.SumOrDefault(i => i.Vat, CurrencyLabel);

        public Money TotalBase => items.SumOrDefault(i => i.Base, CurrencyLabel);

        public Money TotalAmount => items.SumOrDefault(i => i.Amount, CurrencyLabel);

        public VatCategorySummary GetVatCategorySummary(VatCategory vatCategory)
        {
            // A category is at least 1, so only the upper bound is checked; e.g. category 3 maps
            // to index 2.
            var index = vatCategory - 1;
            if (index >= items.Length)
            {
                var msg = $"Cannot access summary for vat category {vatCategory}.";
                throw new ArgumentOutOfRangeException(nameof(vatCategory), msg);
            }

            return items[index];
        }

        public void Add(VatCategoriesSummary other)
        {
            if (other is null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // Both checks run before any item changes, so a mismatch leaves this summary
            // untouched.
            if (!Rates.Equals(other.Rates))
            {
                throw new InvalidOperationException(
                    $"Cannot perform VAT summary addition operation on different VAT rates.");
            }

            if (CurrencyLabel != other.CurrencyLabel)
            {
                throw new InvalidOperationException(
                    $"Cannot perform VAT summary addition operation on different currencies.");
            }

            // Only this summary is modified; the other summary's amounts are read, not changed.
            foreach (var item in items)
            {
                var category = item.Category;
                var otherItem = other.GetVatCategorySummary(category);
                item.Amount += otherItem.Amount;
            }
        }

        public IEnumerator<VatCategorySummary> GetEnumerator() => items.AsEnumerable().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
