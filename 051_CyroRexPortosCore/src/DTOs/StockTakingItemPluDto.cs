/*
 * Maps the PLU snapshot stored on a stock-taking line to and from a DTO: name, code and codes,
 * stock, category, VAT and unit prices. Nested VAT and price values go through VatInfoDto and
 * UnitPriceDto in both directions.
 */
namespace CyroRex.Portos.Core.DTOs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CyroRex.Common.Extensions;
    using CyroRex.Data;
    using CyroRex.Math;
    using CyroRex.Portos.Core.Models;

    public class StockTakingItemPluDto
    {
        public string? Name { get; set; }

        public int Code { get; set; }

        public List<string>? Codes { get; set; }

        public string? StockName { get; set; }

        public string? ArticleCategoryLabel { get; set; }

        public VatInfoDto? Vat { get; set; }

        public UnitPriceDto? UnitPurchasePrice { get; set; }

        public UnitPriceDto? UnitRetailPrice { get; set; }

        public StockTakingItemPlu ToModel()
        {
            // When Codes is present, the string list is wrapped in a new PluCodes.
            var codes = Codes.IfNotNull(x => new PluCodes(x));
            // A missing VAT or price falls back to default for its model type instead of failing.
            // ToModel therefore accepts a DTO that has only Name and Code set.
            var vat = Vat?.ToModel() ?? default;
            var unitPurchasePrice = UnitPurchasePrice?.ToUnitPrice() ?? default;
            var unitRetailPrice = UnitRetailPrice?.ToUnitPrice() ?? default;

            return new()
            {
                Name = Name,
                Code = Code,
                Codes = codes,
                StockName = StockName,
                ArticleCategoryLabel = ArticleCategoryLabel,
                Vat = vat,
                UnitPurchasePrice = unitPurchasePrice,
                UnitRetailPrice = unitRetailPrice
            };
        }

        public static StockTakingItemPluDto Create(StockTakingItemPlu model)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));

            // Codes are copied into a new list with ToList, and null Codes stay null. VAT and both
            // prices are handed to their DTO factories without a null check of their own.
            var codes = model.Codes?.ToList();
            var vat = VatInfoDto.Create(model.Vat);
            var unitPurchasePrice = UnitPriceDto.Create(model.UnitPurchasePrice);
            var unitRetailPrice = UnitPriceDto.Create(model.UnitRetailPrice);

            return new()
            {
                Name = model.Name,
                Code = model.Code,
                Codes = codes,
                StockName = model.StockName,
                ArticleCategoryLabel = model.ArticleCategoryLabel,
                Vat = vat,
                UnitPurchasePrice = unitPurchasePrice,
                UnitRetailPrice = unitRetailPrice
            };
        }
    }
}
