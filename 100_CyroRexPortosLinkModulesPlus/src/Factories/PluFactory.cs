/*
 * Builds new Plu instances with module defaults: stock name, unit, article category, PLU type, VAT
 * category and currency come from a PluFactoryOptions object validated once at construction. Every
 * call returns a separate Plu with its own new codes, price-history and order-endpoint
 * collections, so changing one item does not affect another. The name is empty and the code is 0
 * until the caller sets them, and fields without a default are left null.
 */
using System;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Business.Models.Synchronization;
using CyroRex.Portos.Link.Modules.Plus.Configuration;

namespace CyroRex.Portos.Link.Modules.Plus.Factories
{
    internal sealed class PluFactory : IFactory<Plu>
    {
        private readonly PluFactoryOptions options;

        public PluFactory(PluFactoryOptions options)
        {
            this.options = options ??
                throw new ArgumentNullException(nameof(options));
        }

        public Plu Create()
        {
            // Copying the field to a local that shadows it lets the initializer below read options
            // unqualified.
            var options = this.options;

            // The retail price starts at 0 in the configured currency. The flags make a new item
            // active, allow discounts and cashback, make it splittable, and leave it neither a
            // favorite nor price-fixed.
            return new Plu
            {
                ArticleCategoryLabel = options.DefaultArticleCategoryLabel,
                Code = 0,
                Codes = new PluCodes(),
                Color = null,
                CourseNumber = null,
                Description = null,
                Id = null,
                IsActive = true,
                IsCashbackAllowed = true,
                IsDiscountAllowed = true,
                IsFavorite = false,
                IsPriceFixed = false,
                IsSplittable = true,
                LastPurchasePrice = null,
                MinStockQuantity = null,
                Name = "",
                OrderEndpointNames = new OrderEndpointNames(),
                Packaging = null,
                PriceHistory = new PluPriceHistory(),
                Receipt = null,
                RetailPrice = new UnitPrice(0, options.CurrencyLabel),
                SortHint = null,
                SpecialRegulation = null,
                StockName = options.DefaultStockName,
                StockQuantity = null,
                StockValue = null,
                Type = options.DefaultPluType,
                Unit = options.DefaultUnit,
                VatCategory = options.DefaultVatCategory
            };
        }
    }

    /// <summary>
    /// Holds the defaults that PluFactory applies. The constructor rejects null, empty or
    /// whitespace strings, so a Plu never receives a blank currency, category, stock name or unit
    /// from here. The PLU type and VAT category are taken as given, without checks.
    /// </summary>
    internal sealed class PluFactoryOptions
    {
        public PluFactoryOptions(
            string currencyLabel,
            string defaultArticleCategoryLabel,
            string defaultStockName,
            PluType defaultPluType,
            string defaultUnit,
            VatCategory defaultVatCategory)
        {
            if (string.IsNullOrWhiteSpace(currencyLabel))
            {
                throw new ArgumentException($"'{nameof(currencyLabel)}' cannot be null or whitespace.", nameof(currencyLabel));
            }

            if (string.IsNullOrWhiteSpace(defaultArticleCategoryLabel))
            {
                throw new ArgumentException($"'{nameof(defaultArticleCategoryLabel)}' cannot be null or whitespace.", nameof(defaultArticleCategoryLabel));
            }

            if (string.IsNullOrWhiteSpace(defaultStockName))
            {
                throw new ArgumentException($"'{nameof(defaultStockName)}' cannot be null or whitespace.", nameof(defaultStockName));
            }

            if (string.IsNullOrWhiteSpace(defaultUnit))
            {
                throw new ArgumentException($"'{nameof(defaultUnit)}' cannot be null or whitespace.", nameof(defaultUnit));
            }

            CurrencyLabel = currencyLabel;
            DefaultArticleCategoryLabel = defaultArticleCategoryLabel;
            DefaultStockName = defaultStockName;
            DefaultPluType = defaultPluType;
            DefaultUnit = defaultUnit;
            DefaultVatCategory = defaultVatCategory;
        }

        public string CurrencyLabel { get; }
        public string DefaultArticleCategoryLabel { get; }
        public string DefaultStockName { get; }
        public PluType DefaultPluType { get; }
        public string DefaultUnit { get; }
        public VatCategory DefaultVatCategory { get; }
    }
}
