/*
 * Prices one PLU line inside a stock transfer item. From unit purchase and retail prices,
 * quantity, VAT info and an own discount rate, it derives totals with and without VAT, discounts,
 * profit and margin on each read. A PLU may carry a Receipt of component PLUs; its total purchase
 * price is then built recursively from those components. There are two discount paths: the
 * parameterless properties apply only DiscountRate, while the Get methods that take a transfer
 * rate honour IsDiscountAllowed and combine both rates through DiscountRateHelper. All without-VAT
 * values pass Vat.Rate to SubctractPercentage, so Vat must be set before they are read.
 */
using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections.Extensions;
using CyroRex.Math;
using CyroRex.Math.Extensions;
using CyroRex.mPOS.Core.Helpers;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class StockTransferItemPlu
    {
        public StockTransferItemPlu()
        {
            // Receipt starts empty, so a new PLU counts as having no components.
            this.Receipt = new List<StockTransferItemPlu>();
        }
        
        public string Name { get; set; }

        public int Code { get; set; }
        
        public string StockName { get; set; }

        /// <summary>
        /// A null unit purchase price makes PurchasePrice, and every purchase figure derived from
        /// it, null.
        /// </summary>
        public Money? UnitPurchasePrice { get; set; }

        public Money UnitRetailPrice { get; set; }

        public VatInfo Vat { get; set; }

        public Quantity Quantity { get; set; }

        /// <summary>
        /// Discount rate for a retail price.
        /// </summary>
        public decimal DiscountRate { get; set; }

        public bool IsDiscountAllowed { get; set; }

        public PluType Type { get; set; }

        public string Note { get; set; }

        public List<StockTransferItemPlu> Receipt { get; set; }

        public Money? UnitPurchasePriceWithoutVat =>
            this.UnitPurchasePrice?.SubctractPercentage(this.Vat.Rate);

        public Money? TotalPurchasePrice
        {
            get
            {
                // Without components, the total is just this PLU's own PurchasePrice.
                if (this.Receipt.IsNullOrEmpty())
                {
                    return this.PurchasePrice;
                }

                // Each component adds its own total, computed recursively; a null total is
                // replaced by zero in that component's retail currency. The sum is then scaled by
                // this PLU's quantity, so components of 3 and 2 with quantity 4 give 20.
                var plu = CyroRex.Math.MoneyExtensions.Sum(this.Receipt,
                    i => i.TotalPurchasePrice ?? new Money(decimal.Zero, i.UnitRetailPrice.CurrencyLabel));

                return plu * this.Quantity.Amount;
            }
        }

        /// <summary>
        /// Lifted multiplication gives null when UnitPurchasePrice is null.
        /// </summary>
        public Money? PurchasePrice => this.Quantity.Amount * this.UnitPurchasePrice;

        public Money? TotalPurchasePriceWithoutVat
        {
            get
            {
                if (this.Receipt.IsNullOrEmpty())
                {
                    return this.PurchasePriceWithoutVat;
                }

                // Sums the components' VAT-inclusive totals and then applies this PLU's VAT rate
                // once to the scaled sum, rather than using the components' own without-VAT
                // totals.
                var plu = CyroRex.Math.MoneyExtensions.Sum(this.Receipt,
                    i => i.TotalPurchasePrice ?? new Money(decimal.Zero, i.UnitRetailPrice.CurrencyLabel));

                return (plu * this.Quantity.Amount)?.SubctractPercentage(this.Vat.Rate);
            }
        }
        
        public Money? PurchasePriceWithoutVat => this.PurchasePrice?.SubctractPercentage(this.Vat.Rate);

        /// <summary>
        /// Purchase VAT as the difference of the two nullable purchase values.
        /// </summary>
        public Money? PurchasePriceVat => CyroRex.Math.MoneyExtensions.Subtract(this.PurchasePrice, this.PurchasePriceWithoutVat);

        public Money UnitRetailPriceWithoutVat => this.UnitRetailPrice.SubctractPercentage(this.Vat.Rate);

        /// <summary>
        /// Uses only this PLU's DiscountRate and ignores both IsDiscountAllowed and any transfer
        /// rate; the other parameterless netto properties follow the same rule.
        /// </summary>
        public Money UnitRetailPriceNetto => this.UnitRetailPrice.ApplyDiscount(this.DiscountRate);

        public Money UnitRetailPriceNettoWithoutVat => this.UnitRetailPriceNetto.SubctractPercentage(this.Vat.Rate);

        /// <summary>
        /// Price before applying discount.
        /// </summary>
        public Money RetailPriceBrutto => (this.Quantity.Amount * this.UnitRetailPrice);

        /// <summary>
        /// Price before applying discount.
        /// </summary>
        public Money RetailPriceBruttoWithoutVat => this.RetailPriceBrutto.SubctractPercentage(this.Vat.Rate);

        /// <summary>
        /// Price after applying discount.
        /// </summary>
        public Money RetailPriceNetto => this.Quantity.Amount * this.UnitRetailPriceNetto;

        /// <summary>
        /// Price after applying discount.
        /// </summary>
        public Money RetailPriceNettoWithoutVat => this.RetailPriceNetto.SubctractPercentage(this.Vat.Rate);

        /// <summary>
        /// Price after applying discount.
        /// </summary>
        public Money RetailPriceNettoVat => this.RetailPriceNetto - this.RetailPriceNettoWithoutVat;

        /// <summary>
        /// Null when PurchasePrice is null, since subtracting a null Money? gives null; the retail
        /// side here excludes the transfer rate.
        /// </summary>
        public Money? Profit => this.PurchasePrice is var purchasePrice
            ? this.RetailPriceNetto - purchasePrice
            : null;

        public Money DiscountAmount => this.RetailPriceBrutto - this.RetailPriceNetto;

        public Money DiscountAmountWithoutVat => this.RetailPriceBruttoWithoutVat - this.RetailPriceNettoWithoutVat;

        /// <summary>
        /// Checks only the own rate, not IsDiscountAllowed.
        /// </summary>
        public bool HasDiscount => this.DiscountRate != decimal.Zero;

        public Money GetUnitRetailPriceNetto(decimal stockTransferDiscountRate)
        {
            // When discounts are not allowed, the list price is returned unchanged, ignoring both
            // the own rate and the transfer rate.
            if (!this.IsDiscountAllowed)
            {
                return this.UnitRetailPrice;
            }

            // The own rate and the transfer rate are merged first, so only one ApplyDiscount call
            // is made.
            var combinedDiscountRate = DiscountRateHelper.GetCombinedDiscountRate(this.DiscountRate, stockTransferDiscountRate);

            return this.UnitRetailPrice.ApplyDiscount(combinedDiscountRate);
        }

        /// <summary>
        /// Mirrors GetUnitRetailPriceNetto: when discounting is not allowed, the undiscounted unit
        /// price without VAT is returned.
        /// </summary>
        public Money GetUnitRetailPriceNettoWithoutVat(decimal stockTransferDiscountRate) =>
            !this.IsDiscountAllowed
                ? this.UnitRetailPriceWithoutVat
                : this.GetUnitRetailPriceNetto(stockTransferDiscountRate).SubctractPercentage(this.Vat.Rate);

        /// <summary>
        /// Price after applying discount.
        /// </summary>
        public Money GetRetailPriceNetto(decimal stockTransferDiscountRate) => 
            !this.IsDiscountAllowed ? this.RetailPriceBrutto : this.GetUnitRetailPriceNetto(stockTransferDiscountRate) * this.Quantity.Amount;

        /// <summary>
        /// Like Profit, but the retail side includes the transfer rate through GetRetailPriceNetto.
        /// </summary>
        public Money? GetProfit(decimal stockTransferDiscountRate) => this.PurchasePrice is var purchasePrice
            ? this.GetRetailPriceNetto(stockTransferDiscountRate) - purchasePrice
            : null;

        /// <summary>
        /// Markup over the purchase price in percent, using the discounted retail total; for
        /// example, retail netto 120 against purchase 100 gives 20.
        /// </summary>
        public decimal? GetMarginPercentage(decimal stockTransferDiscountRate = 0)
        {
            var purchasePrice = this.PurchasePrice;
            var retailPriceNetto = this.GetRetailPriceNetto(stockTransferDiscountRate);

            // No margin is returned without a purchase price, and a zero purchase price is
            // rejected because it would be a division by zero.
            if (purchasePrice is null || purchasePrice.Value.Amount == decimal.Zero)
            {
                return null;
            }

            var purchasePriceOrDefault = purchasePrice.Value;

            return (retailPriceNetto.Amount - purchasePriceOrDefault.Amount) / purchasePriceOrDefault.Amount * 100;
        }

        /// <summary>
        /// Price after applying discount.
        /// </summary>
        public Money GetRetailPriceNettoWithoutVat(decimal stockTransferDiscountRate) =>
            this.GetRetailPriceNetto(stockTransferDiscountRate).SubctractPercentage(this.Vat.Rate);

        /// <summary>
        /// Price after applying discount.
        /// </summary>
        public Money GetRetailPriceNettoVat(decimal stockTransferDiscountRate) =>
            this.GetRetailPriceNetto(stockTransferDiscountRate) - this.GetRetailPriceNettoWithoutVat(stockTransferDiscountRate);

        /// <summary>
        /// Id for <see cref="IPLUService"/>.
        /// </summary>
        public PluId GetPluId() => new PluId(this.Code, this.StockName);
    }
}
