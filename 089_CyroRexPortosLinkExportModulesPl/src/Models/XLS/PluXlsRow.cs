using System.Linq;
using CyroRex.DBF.Attributes;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Converters;
using CyroRex.Portos.Link.Infrastructure.Resources;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.XLS
{
    /// <summary>
    /// One row of the products sheet. Barcodes and order endpoints are comma-separated lists;
    /// receipts have a sheet of their own.
    /// </summary>
    internal class PluXlsRow
    {
        [IntegerColumn("CISLO", 10)]
        public int Code { get; set; }

        [StringColumn("SKLAD", Constants.MaxOleDbColumnContentLength)]
        public string StockName { get; set; }

        [StringColumn("NAZOV", Constants.MaxOleDbColumnContentLength)]
        public string Name { get; set; }

        [StringColumn("POPIS", Constants.MaxOleDbColumnContentLength, false)]
        public string Description { get; set; }

        [CharColumn("TYP")]
        public string Type { get; set; }

        [StringColumn("SKUPINA", Constants.MaxOleDbColumnContentLength, false)]
        public string ArticleCategoryLabel { get; set; }

        [StringColumn("JEDNOTKA", 20)]
        public string Unit { get; set; }

        [NumericColumn("CENA", 15, 4)]
        public decimal RetailPrice { get; set; }

        /// <summary>
        /// Unlike the DBF and CSV imports, DPH here holds the VAT category itself rather than a
        /// rate. AsPlu casts it to a byte, so it must lie within 0 to 255.
        /// </summary>
        [IntegerColumn("DPH", 3)]
        public int VatCategory { get; set; }

        [NumericColumn("ZASOBA", 15, 4, false)]
        public decimal? StockQuantity { get; set; }

        [NumericColumn("MIN_MNOZSTVO", 15, 4, false)]
        public decimal? MinStockQuantity { get; set; }

        [NumericColumn("NAKUPNA_CENA", 15, 4, false)]
        public decimal? LastPurchasePrice { get; set; }

        [StringColumn("CIAROVE_KODY", Constants.MaxOleDbColumnContentLength, false)]
        public string Codes { get; set; }

        [StringColumn("TLACIARNE", Constants.MaxOleDbColumnContentLength, false)]
        public string OrderEndpointNames { get; set; }

        [LogicalColumn("AKTIVNY", false)]
        public bool? IsActive { get; set; }

        [LogicalColumn("ZLAVA_POVOLENA", false)]
        public bool? IsDiscountAllowed { get; set; }

        [LogicalColumn("DELITELNY", false)]
        public bool? IsSplittable { get; set; }

        [LogicalColumn("PEVNA_CENA", false)]
        public bool? IsPriceFixed { get; set; }

        /// <summary>
        /// Blank flags default to active and discount allowed, but not splittable and not fixed
        /// price. TYP must hold at least one character.
        /// </summary>
        public Plu AsPlu(string currencyLabel)
        {
            var plu = new Plu
            {
                Code = Code,
                StockName = StockName,
                Name = Name,
                Description = Description,
                Type = PluTypeConverter.Convert(Type[0]),
                ArticleCategoryLabel = ArticleCategoryLabel,
                Unit = Unit,
                RetailPrice = new Money(RetailPrice, currencyLabel),
                VatCategory = (byte)VatCategory,
                Codes = new PluCodes(),
                OrderEndpointNames = new OrderEndpointNames(),
                PriceHistory = new PluPriceHistory(),
                IsActive = IsActive ?? true,
                IsDiscountAllowed = IsDiscountAllowed ?? true,
                IsSplittable = IsSplittable ?? false,
                IsPriceFixed = IsPriceFixed ?? false,
            };

            // Stock amounts are kept for stock items only.
            if (plu.Type == PluType.StockItem)
            {
                // A missing quantity becomes 0, while a missing minimum or purchase price stays
                // null.
                plu.StockQuantity = new Quantity(StockQuantity.GetValueOrDefault(), Unit);
                plu.MinStockQuantity = MinStockQuantity.HasValue ? new Quantity(MinStockQuantity.Value, Unit) : (Quantity?)null;
                plu.LastPurchasePrice = LastPurchasePrice.HasValue ? new Money(LastPurchasePrice.Value, currencyLabel) : (Money?)null;
            }

            // Lists are trimmed and blank entries dropped, so "a, ,b" gives two entries.
            foreach (var code in Split(Codes))
                plu.Codes.Add(code);
            foreach (var name in Split(OrderEndpointNames))
                plu.OrderEndpointNames.Add(name);

            return plu;
        }

        /// <summary>
        /// Lists are joined with bare commas, which Split reads back. A product without a list gets
        /// an empty cell.
        /// </summary>
        public static PluXlsRow FromPlu(Plu plu)
        {
            return new PluXlsRow
            {
                Code = plu.Code,
                StockName = plu.StockName,
                Name = plu.Name,
                Description = plu.Description,
                Type = PluTypeConverter.Convert(plu.Type).ToString(),
                ArticleCategoryLabel = plu.ArticleCategoryLabel,
                Unit = plu.Unit,
                RetailPrice = plu.RetailPrice.Amount,
                VatCategory = plu.VatCategory,
                StockQuantity = plu.StockQuantity?.Amount,
                MinStockQuantity = plu.MinStockQuantity?.Amount,
                LastPurchasePrice = plu.LastPurchasePrice?.Amount,
                Codes = plu.Codes is null ? null : string.Join(",", plu.Codes),
                OrderEndpointNames = plu.OrderEndpointNames is null ? null : string.Join(",", plu.OrderEndpointNames),
                IsActive = plu.IsActive,
                IsDiscountAllowed = plu.IsDiscountAllowed,
                IsSplittable = plu.IsSplittable,
                IsPriceFixed = plu.IsPriceFixed,
            };
        }

        /// <summary>
        /// Null, empty or whitespace gives an empty array instead of a single empty entry.
        /// </summary>
        private static string[] Split(string list) =>
            string.IsNullOrWhiteSpace(list)
                ? new string[0]
                : list.Split(',').Select(i => i.Trim()).Where(i => i.Length > 0).ToArray();
    }
}
