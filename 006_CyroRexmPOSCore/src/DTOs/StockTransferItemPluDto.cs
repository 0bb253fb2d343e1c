using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.Math;
using CyroRex.Math.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Core.DTOs
{
	/// <summary>
	/// Wire form of an article on a transfer line; Receipt nests further articles of the same type,
	/// so conversion recurses.
	/// </summary>
	public sealed class StockTransferItemPluDto
	{
		/// <summary>
		/// Gets item unique code.
		/// </summary>
		public int Code { get; set; }

		/// <summary>
		/// Gets discount rate to apply besides <see cref="PluPriceGroup"/> discount.
		/// Discount rate is between 0 and 100.
		/// </summary>
		public decimal DiscountRate { get; set; }

		/// <summary>
		/// Gets value indicating whether discount is allowed.
		/// </summary>
		public bool IsDiscountAllowed { get; set; }

		/// <summary>
		/// Gets item unambigous name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets note.
		/// </summary>
		public string Note { get; set; }

		/// <summary>
		/// Gets item quantity.
		/// </summary>
		public QuantityDto Quantity { get; set; }

		/// <summary>
		/// Gets plu receipt.
		/// </summary>
		public List<StockTransferItemPluDto> Receipt { get; set; }

		/// <summary>
		/// Gets stock name to which item belongs to; if empty, item belongs to default stock.
		/// </summary>
		public string StockName { get; set; }

		/// <summary>
		/// Gets item type.
		/// </summary>
		public PluType Type { get; set; }

		/// <summary>
		/// Gets item unit purchase price.
		/// </summary>
		public MoneyDto UnitPurchasePrice { get; set; }

		/// <summary>
		/// Gets item retail unit price.
		/// </summary>
		public MoneyDto UnitRetailPrice { get; set; }

		/// <summary>
		/// Gets VAT associated with item.
		/// </summary>
		public VatInfoDto Vat { get; set; }

		/// <summary>
		/// Quantity is required here: a null Quantity leaves quantity null and its Value read
		/// throws.
		/// </summary>
		public StockTransferItemPlu ToModel()
		{
			var quantity = this.Quantity?.ToQuantity();
			// Each receipt entry converts recursively through this same method.
			var receipt = this.Receipt?.Select(i => i.ToModel()).ToList();
			var purchasePrice = this.UnitPurchasePrice?.ToMoney();
			// Unlike the purchase price, the retail price has no null guard, so this DTO expects
			// it to be present.
			var retailPrice = this.UnitRetailPrice.ToMoney();
			// A missing VAT falls back to the VatInfo default instead of failing.
			var vat = this.Vat?.ToModel() ?? default(VatInfo);

			return new StockTransferItemPlu
			{
				Code = this.Code,
				DiscountRate = this.DiscountRate,
				IsDiscountAllowed = this.IsDiscountAllowed,
				Name = this.Name,
				Note = this.Note,
				Quantity = quantity.Value,
				Receipt = receipt,
				StockName = this.StockName,
				Type = this.Type,
				UnitPurchasePrice = purchasePrice,
				UnitRetailPrice = retailPrice,
				Vat = vat
			};
		}

		/// <summary>
		/// Throws on a null article; quantity, both prices and VAT are always wrapped in DTOs, with
		/// only Receipt allowed to be null.
		/// </summary>
		public static StockTransferItemPluDto Create(StockTransferItemPlu plu)
		{
			if (plu == null)
				throw new ArgumentNullException(nameof(plu));

			var receipt = plu.Receipt?.Select(Create).ToList();
			var quantityDto = QuantityDto.Create(plu.Quantity);
			var unitPurchasePriceDto = MoneyDto.Create(plu.UnitPurchasePrice);
			var unitRetailPriceDto = MoneyDto.Create(plu.UnitRetailPrice);
			var vatDto = VatInfoDto.Create(plu.Vat);

			return new StockTransferItemPluDto
			{
				Code = plu.Code,
				DiscountRate = plu.DiscountRate,
				IsDiscountAllowed = plu.IsDiscountAllowed,
				Name = plu.Name,
				Note = plu.Note,
				Quantity = quantityDto,
				Receipt = receipt,
				StockName = plu.StockName,
				Type = plu.Type,
				UnitPurchasePrice = unitPurchasePriceDto,
				UnitRetailPrice = unitRetailPriceDto,
				Vat = vatDto
			};
		}
	}
}
