using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.DBF.Attributes;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Converters;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.DBF
{
    /// <summary>
    /// A product. The VAT column holds the rate, which is matched to a VAT category; the name and
    /// description of an imported product are made with the configured formats, where {0} is the
    /// code, {1} the name and {2} the short name.
    /// </summary>
    internal class PluDbfRow
    {
        [IntegerColumn("KOD", 10)]
        public int Code { get; set; }

        [StringColumn("SKLAD", 20)]
        public string StockName { get; set; }

        [StringColumn("SKR", 12, false)]
        public string Label { get; set; }

        [StringColumn("NAZ", 40)]
        public string Name { get; set; }

        [CharColumn("TYP")]
        public string Type { get; set; }

        [StringColumn("TS", 12, false)]
        public string ArticleCategoryLabel { get; set; }

        [StringColumn("MJ", 5)]
        public string Unit { get; set; }

        [NumericColumn("CENA", 12, 4)]
        public decimal RetailPrice { get; set; }

        [IntegerColumn("DPH", 3)]
        public int VatRate { get; set; }

        [NumericColumn("MNO", 12, 4, false)]
        public decimal? StockQuantity { get; set; }

        [NumericColumn("NCENA", 12, 4, false)]
        public decimal? LastPurchasePrice { get; set; }

        [StringColumn("TLAC", 40, false)]
        public string OrderEndpointName { get; set; }

        public Plu AsPlu(string currencyLabel, string nameFormat, string descriptionFormat, IReadOnlyCollection<Vat> vats)
        {
            // An unknown VAT rate throws before anything is built.
            var vat = vats.FirstOrDefault(i => i.Rate == VatRate)
                ?? throw new InvalidOperationException($"Sadzba DPH {VatRate} % nie je definovaná.");

            // With the name format "{0} {1}", code 15 and name "Kava  ", the name becomes "15
            // Kava". A missing format or a blank result keeps the trimmed NAZ value, and a blank
            // description becomes null.
            var name = Format(nameFormat);
            var description = Format(descriptionFormat);

            // TYP must hold at least one character, because its first one picks the type. Every
            // imported product starts active with discounts allowed.
            var plu = new Plu
            {
                Code = Code,
                StockName = StockName?.Trim(),
                Name = string.IsNullOrWhiteSpace(name) ? Name?.Trim() : name,
                Description = string.IsNullOrWhiteSpace(description) ? null : description,
                Type = PluTypeConverter.Convert(Type[0]),
                ArticleCategoryLabel = ArticleCategoryLabel?.Trim(),
                Unit = Unit?.Trim(),
                RetailPrice = new Money(RetailPrice, currencyLabel),
                VatCategory = vat.Category,
                Codes = new PluCodes(),
                OrderEndpointNames = new OrderEndpointNames(),
                PriceHistory = new PluPriceHistory(),
                IsActive = true,
                IsDiscountAllowed = true,
            };

            // Stock quantity and purchase price are kept for stock items only. A missing quantity
            // becomes 0, and a missing price stays null.
            if (plu.Type == PluType.StockItem)
            {
                plu.StockQuantity = new Quantity(StockQuantity.GetValueOrDefault(), plu.Unit);
                plu.LastPurchasePrice = LastPurchasePrice.HasValue ? new Money(LastPurchasePrice.Value, currencyLabel) : (Money?)null;
            }

            // The file holds at most one order endpoint per product.
            if (!string.IsNullOrWhiteSpace(OrderEndpointName))
                plu.OrderEndpointNames.Add(OrderEndpointName.Trim());

            return plu;
        }

        /// <summary>
        /// Export writes the name as stored, not through the formats, and only the first order
        /// endpoint. An unknown VAT category throws.
        /// </summary>
        public static PluDbfRow FromPlu(Plu plu, IReadOnlyCollection<Vat> vats, string nameFormat, string descriptionFormat)
        {
            var vat = vats.FirstOrDefault(i => i.Category == plu.VatCategory)
                ?? throw new InvalidOperationException($"Kategória DPH {plu.VatCategory} nie je definovaná.");

            return new PluDbfRow
            {
                Code = plu.Code,
                StockName = plu.StockName,
                Name = plu.Name,
                Type = PluTypeConverter.Convert(plu.Type).ToString(),
                ArticleCategoryLabel = plu.ArticleCategoryLabel,
                Unit = plu.Unit,
                RetailPrice = plu.RetailPrice.Amount,
                VatRate = vat.Rate,
                StockQuantity = plu.StockQuantity?.Amount,
                LastPurchasePrice = plu.LastPurchasePrice?.Amount,
                OrderEndpointName = plu.OrderEndpointNames?.FirstOrDefault(),
            };
        }

        /// <summary>
        /// A null or empty format yields null, and the result is trimmed.
        /// </summary>
        private string Format(string format) =>
            string.IsNullOrEmpty(format) ? null : string.Format(format, Code, Name?.Trim(), Label?.Trim()).Trim();
    }
}
