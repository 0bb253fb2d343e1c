using CyroRex.Data;
using CyroRex.Portos.Core.DTOs.Extensions;
using CyroRex.Portos.Core.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using static CyroRex.Common.Extensions.StringExtensions;

namespace CyroRex.Portos.Core.DTOs
{
    /// <summary>
    /// Represents a plu entity.
    /// </summary>
    public class PluDto : VersionableObjectDto, IDeepCloneable<PluDto>
    {
        /// <summary>
        /// Article category label.
        /// </summary>
        public string ArticleCategoryLabel { get; set; }

        /// <summary>
        /// Course Number.
        /// </summary>
        public int? CourseNumber { get; set; }

        /// <summary>
        /// Plu Codes.
        /// </summary>
        public List<string> Codes { get; set; }

        /// <summary>
        /// Plu Code.
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// Plu Color.
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Plu Description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Plu Customer Description.
        /// </summary>
        public string CustomerDescription { get; set; }

        /// <summary>
        /// Plu Id.
        /// </summary>
        [Key]
        public string Id { get; set; }

        /// <summary>
        /// Plu is active.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Plu allows discounts.
        /// </summary>
        public bool IsDiscountAllowed { get; set; }

        /// <summary>
        /// Plu has a fixed price.
        /// </summary>
        public bool IsPriceFixed { get; set; }

        /// <summary>
        /// Plu is split-able.
        /// </summary>
        public bool IsSplittable { get; set; }

        /// <summary>
        /// Minimum quantity for Plu in stock.
        /// </summary>
        public QuantityDto MinStockQuantity { get; set; }

        /// <summary>
        /// Name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Order end point names.
        /// </summary>
        public List<string> OrderEndpointNames { get; set; }

        /// <summary>
        /// Plu Price History.
        /// </summary>
        public List<PluPriceHistoryItemDto> PriceHistory { get; set; }

        /// <summary>
        /// Plu receipt.
        /// </summary>
        public List<PluReceiptItemDto> Receipt { get; set; }

        /// <summary>
        /// Plu image set.
        /// </summary>
        public List<PluImageDto> Images { get; set; }

        /// <summary>
        /// Plu ordering.
        /// </summary>
        public List<PluOrderingItemDto> Ordering { get; set; }

        /// <summary>
        /// Plu purchase types.
        /// </summary>
        public List<PluPurchaseTypeDto> PurchaseTypes { get; set; }

        /// <summary>
        /// Plu retail price.
        /// </summary>
        public UnitPriceDto RetailPrice { get; set; }

        /// <summary>
        /// Stock name.
        /// </summary>
        public string StockName { get; set; }

        /// <summary>
        /// Quantities of Plu stored in stock.
        /// </summary>
        public QuantityDto StockQuantity { get; set; }

        /// <summary>
        /// Stock value.
        /// </summary>
        public UnitPriceDto StockValue { get; set; }

        /// <summary>
        /// Plu last purchase price.
        /// </summary>
        public UnitPriceDto LastPurchasePrice { get; set; }

        /// <summary>
        /// Plu type.
        /// </summary>
        public PluType Type { get; set; }

        /// <summary>
        /// Plu unit.
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// Plu\'s VAT category.
        /// </summary>
        public int VatCategory { get; set; }

        /// <summary>
        /// Plu packaging.
        /// </summary>
        public PluPackagingDto Packaging { get; set; }

        /// <summary>
        /// Special regulation for a plu.
        /// </summary>
        public TaxFreeReason? SpecialRegulation { get; set; }

        /// <summary>
        /// Cashback for plu is allowed or not.
        /// </summary>
        public bool IsCashbackAllowed { get; set; }

        /// <summary>
        /// Gets whether the plu is favorite or not.
        /// </summary>
        public bool IsFavorite { get; set; }

        /// <summary>
        /// Gets or sets a hint used on retail to sort the plu.
        /// </summary>
        public int? SortHint { get; set; }


        /// <inheritdoc/>
        public PluDto DeepClone()
        {
            // Starts from a shallow copy so every value-type and string member is carried over at
            // once; each reference-type member below must then be replaced, or the clone would
            // share it with the source.
            var result = (PluDto)MemberwiseClone();

            // Lists of strings need only a new list, since the strings themselves are immutable; a
            // null list stays null.
            result.Codes = Codes?.ToList();
            result.LastPurchasePrice = LastPurchasePrice?.DeepClone();
            result.MinStockQuantity = MinStockQuantity?.DeepClone();
            result.OrderEndpointNames = OrderEndpointNames?.ToList();
            // Each list of DTOs is rebuilt with cloned elements so that editing an item in the
            // clone leaves the source untouched.
            result.PriceHistory = PriceHistory?.Select(i => i.DeepClone()).ToList();
            result.Receipt = Receipt?.Select(i => i.DeepClone()).ToList();
            result.Images = Images?.Select(i => i.DeepClone()).ToList();
            result.Ordering = Ordering?.Select(i => i.DeepClone()).ToList();
            result.PurchaseTypes = PurchaseTypes?.Select(i => i.DeepClone()).ToList();
            // Unlike the other members, RetailPrice is cloned without a null check, so a DTO with
            // no retail price throws here.
            result.RetailPrice = RetailPrice.DeepClone();
            result.StockQuantity = StockQuantity?.DeepClone();
            result.StockValue = StockValue?.DeepClone();
            result.Packaging = Packaging?.DeepClone();

            return result;
        }

        /// <summary>
        /// Convert data into <see cref="Plu"/> object.
        /// </summary>
        /// <returns>The object.</returns>
        public Plu ToModel()
        {
            // Receipt, images, ordering and purchase types stay null on the model when absent,
            // whereas codes, endpoint names and price history become empty collections.
            var receipt = Receipt?.ToPluReceipt();
            var images = Images?.ToPluImages();
            var ordering = Ordering?.ToPluOrdering();
            var purchaseTypes = PurchaseTypes?.ToPluPurchaseTypes();
            // A null list maps to an empty PluCodes rather than null, so the model always has a
            // codes collection.
            var codes = Codes == null ? new PluCodes() : new PluCodes(Codes);
            var orderEndpointNames = OrderEndpointNames == null ? new OrderEndpointNames() : new OrderEndpointNames(OrderEndpointNames);
            // An absent history becomes an empty PluPriceHistory rather than null.
            var history = PriceHistory?.ToPluPriceHistory() ?? new PluPriceHistory();
            // RetailPrice is converted without a null check below, so ToModel throws when the DTO
            // has no retail price.
            var values = new Plu()
            {
                ArticleCategoryLabel = ArticleCategoryLabel,
                Code = Code,
                Codes = codes,
                Color = Color,
                CourseNumber = CourseNumber,
                CustomerDescription = CustomerDescription,
                Description = Description,
                Id = Id.AsNullIfWhiteSpace(),
                Images = images,
                IsActive = IsActive,
                IsDiscountAllowed = IsDiscountAllowed,
                IsPriceFixed = IsPriceFixed,
                IsSplittable = IsSplittable,
                LastPurchasePrice = LastPurchasePrice?.ToUnitPrice(),
                MinStockQuantity = MinStockQuantity?.ToQuantity(),
                Name = Name,
                OrderEndpointNames = orderEndpointNames,
                Ordering = ordering,
                PriceHistory = history,
                PurchaseTypes = purchaseTypes,
                Receipt = receipt,
                RetailPrice = RetailPrice.ToUnitPrice(),
                StockName = StockName,
                StockQuantity = StockQuantity?.ToQuantity(),
                StockValue = StockValue?.ToUnitPrice(),
                Type = Type,
                Unit = Unit,
                VatCategory = (VatCategory)VatCategory,
                Packaging = Packaging?.ToModel(),
                SpecialRegulation = SpecialRegulation,
                IsCashbackAllowed = IsCashbackAllowed,
                IsFavorite = IsFavorite,
                SortHint = SortHint,
            };

            // Copies the version information last, after the model has been fully built from this
            // DTO.
            values.SetVersionFrom(this);

            return values;
        }

        /// <summary>
        /// Create a new <see cref="PluDto"/> from <see cref="Plu"/>.
        /// </summary>
        /// <param name="plu">The plu.</param>
        /// <returns>The new serializable instance.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="plu"/> is <see langword="null"/>.</exception>
        public static PluDto Create(Plu plu)
        {
            if (plu == null) throw new ArgumentNullException(nameof(plu));

            // Model collections are copied into new lists, so later changes to the DTO do not
            // reach the model.
            var codes = plu.Codes?.ToList();
            var orderEndpointNames = plu.OrderEndpointNames?.ToList();
            var minStockQuantity = QuantityDto.Create(plu.MinStockQuantity);
            var priceHistory = plu.PriceHistory?.Select(PluPriceHistoryItemDto.Create).ToList();
            var receipt = plu.Receipt?.Select(PluReceiptItemDto.Create).ToList();
            var images = plu.Images?.Select(PluImageDto.Create).ToList();
            var ordering = plu.Ordering?.Select(PluOrderingItemDto.Create).ToList();
            var purchaseTypes = plu.PurchaseTypes?.Select(PluPurchaseTypeDto.Create).ToList();
            // This value is computed but never assigned to the DTO, so the average purchase price
            // does not round-trip.
            var averagePurchasePrice = UnitPriceDto.Create(plu.AveragePurchasePrice);
            var lastPurchasePrice = UnitPriceDto.Create(plu.LastPurchasePrice);
            var retailPrice = UnitPriceDto.Create(plu.RetailPrice);
            var stockQuantity = QuantityDto.Create(plu.StockQuantity);
            var stockValue = UnitPriceDto.Create(plu.StockValue);
            // Packaging is checked for null here because PluPackagingDto.Create throws on a null
            // model.
            var packaging = plu.Packaging == null ? null : PluPackagingDto.Create(plu.Packaging);

            var dto = new PluDto()
            {
                ArticleCategoryLabel = plu.ArticleCategoryLabel,
                CourseNumber = plu.CourseNumber,
                Codes = codes,
                Code = plu.Code,
                Color = plu.Color,
                CustomerDescription = plu.CustomerDescription,
                Description = plu.Description,
                Id = plu.Id,
                Images = images,
                IsActive = plu.IsActive,
                IsDiscountAllowed = plu.IsDiscountAllowed,
                IsPriceFixed = plu.IsPriceFixed,
                IsSplittable = plu.IsSplittable,
                LastPurchasePrice = lastPurchasePrice,
                MinStockQuantity = minStockQuantity,
                Name = plu.Name,
                OrderEndpointNames = orderEndpointNames,
                Ordering = ordering,
                PriceHistory = priceHistory,
                PurchaseTypes = purchaseTypes,
                Receipt = receipt,
                RetailPrice = retailPrice,
                StockName = plu.StockName,
                StockQuantity = stockQuantity,
                StockValue = stockValue,
                Type = plu.Type,
                Unit = plu.Unit,
                VatCategory = (int)plu.VatCategory,
                Packaging = packaging,
                SpecialRegulation = plu.SpecialRegulation,
                IsCashbackAllowed = plu.IsCashbackAllowed,
                IsFavorite = plu.IsFavorite,
                SortHint = plu.SortHint,
            };

            // Carries the model's version across so a DTO built here and converted back keeps the
            // same version.
            dto.SetVersionFrom(plu);

            return dto;
        }


        /// <summary>
        /// Explicit implementation of the non-generic interface, forwarding to the typed clone.
        /// </summary>
        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
