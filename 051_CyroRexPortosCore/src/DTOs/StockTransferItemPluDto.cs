/*
 * Maps a PLU as carried on a stock-transfer line to and from a DTO: quantity, prices, VAT,
 * discount and a nested Receipt list of component PLUs. Receipt is recursive, because ToModel and
 * Create each call themselves on every element. A whole tree of PLUs is therefore converted in one
 * call.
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

    public sealed class StockTransferItemPluDto
    {
        public int Code { get; set; }

        public decimal DiscountRate { get; set; }

        public bool IsDiscountAllowed { get; set; }

        public string? Name { get; set; }

        public string? Note { get; set; }

        public QuantityDto? Quantity { get; set; }

        /// <summary>
        /// Holds nested PLUs of this same DTO type. A null list stays null and an empty list stays
        /// empty in both directions.
        /// </summary>
        public List<StockTransferItemPluDto>? Receipt { get; set; }

        public string? StockName { get; set; }

        public PluType Type { get; set; }

        public UnitPriceDto? UnitPurchasePrice { get; set; }

        public UnitPriceDto? UnitRetailPrice { get; set; }

        public VatInfoDto? Vat { get; set; }

        public StockTransferItemPlu ToModel()
        {
            // Quantity and UnitRetailPrice are required. The null-forgiving operator does no
            // check, so a null in either throws NullReferenceException. UnitPurchasePrice is
            // optional and stays null, and a missing Vat becomes default. A null element inside
            // Receipt also throws NullReferenceException in the lambda.
            var quantity = Quantity!.ToQuantity();
            var discountRate = new DiscountRate(DiscountRate);
            var receipt = Receipt?.Select(i => i.ToModel()).ToList();
            var unitPurchasePrice = UnitPurchasePrice?.ToUnitPrice();
            var unitRetailPrice = UnitRetailPrice!.ToUnitPrice();
            var vat = Vat?.ToModel() ?? default;

            return new()
            {
                Code = Code,
                DiscountRate = discountRate,
                IsDiscountAllowed = IsDiscountAllowed,
                Name = Name,
                Note = Note,
                Quantity = quantity,
                Receipt = receipt,
                StockName = StockName,
                Type = Type,
                UnitPurchasePrice = unitPurchasePrice,
                UnitRetailPrice = unitRetailPrice,
                Vat = vat
            };
        }

        /// <summary>
        /// Null-tolerant wrapper that StockTransferItemDto uses for its optional source and
        /// destination PLUs.
        /// </summary>
        public static StockTransferItemPluDto? CreateOrNull(StockTransferItemPlu? plu)
            => plu != null ? Create(plu) : null;

        public static StockTransferItemPluDto Create(StockTransferItemPlu plu)
        {
            if (plu == null) throw new ArgumentNullException(nameof(plu));

            // Receipt elements go back through Create recursively, so a null element throws
            // ArgumentNullException. The depth of the tree is limited only by the call stack.
            var receipt = plu.Receipt?.Select(Create).ToList();
            var quantity = QuantityDto.Create(plu.Quantity);
            var unitPurchasePrice = UnitPriceDto.Create(plu.UnitPurchasePrice);
            var unitRetailPrice = UnitPriceDto.Create(plu.UnitRetailPrice);
            var vat = VatInfoDto.Create(plu.Vat);

            return new()
            {
                Code = plu.Code,
                DiscountRate = (decimal)plu.DiscountRate,
                IsDiscountAllowed = plu.IsDiscountAllowed,
                Name = plu.Name,
                Note = plu.Note,
                Quantity = quantity,
                Receipt = receipt,
                StockName = plu.StockName,
                Type = plu.Type,
                UnitPurchasePrice = unitPurchasePrice,
                UnitRetailPrice = unitRetailPrice,
                Vat = vat
            };
        }
    }
}
