/*
 * Moves PLU article data between the Plu model and a DTO and deep-clones the DTO. ToModel wraps
 * the DTO's lists in model collections, converts money and quantity DTOs into model values, then
 * sets every property and the version between BeginInit and EndInit. Create goes the other way,
 * turning model collections into lists and model values into DTOs. DeepClone starts from a
 * memberwise copy and replaces each list and nested DTO, so changing the clone's collections
 * leaves the original untouched.
 */
using CyroRex.Common.Extensions;
using CyroRex.Common.Helpers;
using CyroRex.Data;
using CyroRex.mPOS.Core.DTOs.Extensions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CyroRex.mPOS.Core.DTOs
{
    public sealed class PluDto : VersionableObjectDto, IDeepCloneable<PluDto>
    {
        public string ArticleCategoryLabel { get; set; }

        public int? CourseNumber { get; set; }

        public List<string> Codes { get; set; }

        public int Code { get; set; }

        public string Color { get; set; }

        public string Description { get; set; }

        [Key]
        public string Id { get; set; }

        public bool IsActive { get; set; }

        public bool IsDiscountAllowed { get; set; }

        public bool IsPriceFixed { get; set; }

        public bool IsSplittable { get; set; }

        public QuantityDto MinStockQuantity { get; set; }

        public string Name { get; set; }

        public List<string> OrderEndpointNames { get; set; }

        public List<PluPriceHistoryItemDto> PriceHistory { get; set; }

        public List<PluReceiptItemDto> Receipt { get; set; }

        public MoneyDto RetailPrice { get; set; }

        public string StockName { get; set; }

        public QuantityDto StockQuantity { get; set; }

        public MoneyDto StockValue { get; set; }

        public MoneyDto LastPurchasePrice { get; set; }

        public PluType Type { get; set; }

        public string Unit { get; set; }

        public byte VatCategory { get; set; }

        public PluPackagingDto Packaging { get; set; }

        public List<PluPurchaseTypeDto> PurchaseTypes { get; set; }

        public PluDto DeepClone()
        {
            // MemberwiseClone already copies the value-type and string members; the lines below
            // replace the shared references.
            var result = (PluDto)MemberwiseClone();
            result.Codes = Codes?.ToList();
            result.LastPurchasePrice = LastPurchasePrice?.DeepClone();
            result.MinStockQuantity = MinStockQuantity?.DeepClone();
            result.OrderEndpointNames = OrderEndpointNames?.ToList();
            // PriceHistory and Receipt get new lists, but their item objects stay shared with the
            // original, unlike PurchaseTypes, whose items are each cloned.
            result.PriceHistory = PriceHistory?.ToList();
            result.Receipt = Receipt?.ToList();
            result.RetailPrice = RetailPrice?.DeepClone();
            result.StockQuantity = StockQuantity?.DeepClone();
            result.StockValue = StockValue?.DeepClone();
            result.Packaging = Packaging?.DeepClone();
            result.PurchaseTypes = PurchaseTypes?.Select((i) => i.DeepClone()).ToList();
            return result;
        }

        /// <summary>
        /// The non-generic interface member delegates to the typed DeepClone, so both paths give
        /// the same copy.
        /// </summary>
        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        public Plu ToModel()
        {
            var receipt = Receipt?.ToPluReceipt();
            var priceHistory = PriceHistory?.ToPluPriceHistory();
            // IfNotNull keeps a null list null rather than creating an empty PluCodes or
            // OrderEndpointNames.
            var codes = Codes.IfNotNull((i) => new PluCodes(i));
            var orderEndpointNames = OrderEndpointNames.IfNotNull((i) => new OrderEndpointNames(i));
            // Id goes through Mask.EmptyString with null as its second argument before it reaches
            // the model; Create copies plu.Id back unchanged.
            var id = Mask.EmptyString(Id, null);
            // Null purchase types stay null; otherwise each item is converted and the results are
            // wrapped in PluPurchaseTypes.
            var purchaseTypes = PurchaseTypes == null ? null : new PluPurchaseTypes(PurchaseTypes?.Select((i) => i.ToModel()));

            var result = new Plu();
            result.BeginInit();
            result.ArticleCategoryLabel = ArticleCategoryLabel;
            result.Code = Code;
            result.Codes = codes;
            result.Color = Color;
            result.CourseNumber = CourseNumber;
            result.Description = Description;
            result.Id = id;
            result.IsActive = IsActive;
            result.IsDiscountAllowed = IsDiscountAllowed;
            result.IsPriceFixed = IsPriceFixed;
            result.IsSplittable = IsSplittable;
            result.LastPurchasePrice = LastPurchasePrice?.ToMoney();
            result.MinStockQuantity = MinStockQuantity?.ToQuantity();
            result.Name = Name;
            result.OrderEndpointNames = orderEndpointNames;
            result.PriceHistory = priceHistory;
            result.Receipt = receipt;
            result.RetailPrice = RetailPrice.ToMoney();
            result.StockName = StockName;
            result.StockQuantity = StockQuantity?.ToQuantity();
            result.StockValue = StockValue?.ToMoney();
            result.Type = Type;
            result.Unit = Unit;
            result.VatCategory = VatCategory;
            result.Packaging = Packaging?.ToModel();
            result.PurchaseTypes = purchaseTypes;
            // The version is copied from the DTO inside the init bracket, before EndInit.
            result.SetVersionFrom(this);
            result.EndInit();
            return result;
        }

        public static PluDto Create(Plu plu)
        {
            if (plu is null)
                throw new ArgumentNullException(nameof(plu));

            var codes = plu.Codes?.ToList();
            var orderEndpoints = plu.OrderEndpointNames?.ToList();
            // Quantity and money values are converted with QuantityDto.Create and MoneyDto.Create
            // directly, without the null checks used for the collections.
            var minStockQuantity = QuantityDto.Create(plu.MinStockQuantity);
            var priceHistory = plu.PriceHistory?.Select(PluPriceHistoryItemDto.Create).ToList();
            var receipt = plu.Receipt?.Select(PluReceiptItemDto.Create).ToList();
            var averagePurchasePrice = MoneyDto.Create(plu.AveragePurchasePrice);
            var lastPurchasePrice = MoneyDto.Create(plu.LastPurchasePrice);
            var retailPrice = MoneyDto.Create(plu.RetailPrice);
            var stockQuantity = QuantityDto.Create(plu.StockQuantity);
            var stockValue = MoneyDto.Create(plu.StockValue);
            // Packaging is converted only when the model has one; otherwise the DTO keeps null.
            var packaging = plu.Packaging != null ? PluPackagingDto.Create(plu.Packaging) : null;
            var purchaseTypes = plu.PurchaseTypes?.Select(PluPurchaseTypeDto.Create).ToList();
            var result = new PluDto
            {
                ArticleCategoryLabel = plu.ArticleCategoryLabel,
                CourseNumber = plu.CourseNumber,
                Codes = codes,
                Code = plu.Code,
                Color = plu.Color,
                Description = plu.Description,
                Id = plu.Id,
                IsActive = plu.IsActive,
                IsDiscountAllowed = plu.IsDiscountAllowed,
                IsPriceFixed = plu.IsPriceFixed,
                IsSplittable = plu.IsSplittable,
                LastPurchasePrice = lastPurchasePrice,
                MinStockQuantity = minStockQuantity,
                Name = plu.Name,
                OrderEndpointNames = orderEndpoints,
                PriceHistory = priceHistory,
                Receipt = receipt,
                RetailPrice = retailPrice,
                StockName = plu.StockName,
                StockQuantity = stockQuantity,
                StockValue = stockValue,
                Type = plu.Type,
                Unit = plu.Unit,
                VatCategory = plu.VatCategory,
                Packaging = packaging,
                PurchaseTypes = purchaseTypes
            };

            // The version is taken from the model after all other members are set.
            result.SetVersionFrom(plu);
            return result;
        }
    }
}
