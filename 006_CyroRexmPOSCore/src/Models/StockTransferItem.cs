/*
 * Represents one transfer line that pairs a source PLU with a destination PLU. Every price,
 * discount and profit figure is the source value minus the destination value, and either PLU may
 * be null. Purchase figures stay nullable. Retail, discount and profit figures are unwrapped with
 * .Value, so a null difference there throws InvalidOperationException. Methods that take a
 * transfer discount rate forward it unchanged to both PLUs, which is how StockTransfer's netto
 * totals reach the per-PLU discount logic.
 */
using CyroRex.Math;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class StockTransferItem
    {
        public uint? Id { get; set; }

        public StockTransferItemPlu SourcePlu { get; set; }

        public StockTransferItemPlu DestinationPlu { get; set; }

        public string Note { get; set; }

        /// <summary>
        /// A missing PLU gives a null operand through null-conditional access, and Subtract decides
        /// whether the line value becomes null.
        /// </summary>
        public Money? PurchasePrice => (this.SourcePlu?.PurchasePrice).Subtract(this.DestinationPlu?.PurchasePrice);

        public Money? PurchasePriceWithoutVat =>
            (this.SourcePlu?.PurchasePriceWithoutVat).Subtract(this.DestinationPlu?.PurchasePriceWithoutVat);

        public Money? PurchasePriceVat => (this.SourcePlu?.PurchasePriceVat).Subtract(this.DestinationPlu?.PurchasePriceVat);

        /// <summary>
        /// Price before applying discount.
        /// </summary>
        public Money RetailPriceBrutto =>
            (this.SourcePlu?.RetailPriceBrutto).Subtract(this.DestinationPlu?.RetailPriceBrutto).Value;

        /// <summary>
        /// Price before applying discount.
        /// </summary>
        public Money RetailPriceBruttoWithoutVat =>
            (this.SourcePlu?.RetailPriceBruttoWithoutVat).Subtract(this.DestinationPlu?.RetailPriceBruttoWithoutVat).Value;

        /// <summary>
        /// Price after applying discount.
        /// </summary>
        public Money RetailPriceNetto => (this.SourcePlu?.RetailPriceNetto).Subtract(this.DestinationPlu?.RetailPriceNetto).Value;

        /// <summary>
        /// Price after applying discount.
        /// </summary>
        public Money RetailPriceNettoWithoutVat =>
            (this.SourcePlu?.RetailPriceNettoWithoutVat).Subtract(this.DestinationPlu?.RetailPriceNettoWithoutVat).Value;

        /// <summary>
        /// Price after applying discount.
        /// </summary>
        public Money RetailPriceNettoVat =>
            (this.SourcePlu?.RetailPriceNettoVat).Subtract(this.DestinationPlu?.RetailPriceNettoVat).Value;

        public Money DiscountAmount => (this.SourcePlu?.DiscountAmount).Subtract(this.DestinationPlu?.DiscountAmount).Value;

        public Money DiscountAmountWithoutVat => (this.SourcePlu?.DiscountAmountWithoutVat).Subtract(this.DestinationPlu?.DiscountAmountWithoutVat).Value;

        /// <summary>
        /// True when either PLU has a nonzero own discount rate; the transfer rate plays no part.
        /// </summary>
        public bool HasDiscount => (this.DestinationPlu?.HasDiscount ?? false) || (this.SourcePlu?.HasDiscount ?? false);

        /// <summary>
        /// Price after applying discount.
        /// </summary>
        public Money GetRetailPriceNetto(decimal stockTransferDiscountRate) => 
            (this.SourcePlu?.GetRetailPriceNetto(stockTransferDiscountRate)).Subtract(this.DestinationPlu?.GetRetailPriceNetto(stockTransferDiscountRate)).Value;

        /// <summary>
        /// Price after applying discount.
        /// </summary>
        public Money GetRetailPriceNettoWithoutVat(decimal stockTransferDiscountRate) => 
            (this.SourcePlu?.GetRetailPriceNettoWithoutVat(stockTransferDiscountRate)).Subtract(this.DestinationPlu?.GetRetailPriceNettoWithoutVat(stockTransferDiscountRate)).Value;

        /// <summary>
        /// Price after applying discount.
        /// </summary>
        public Money GetRetailPriceNettoVat(decimal stockTransferDiscountRate)
        {
            // Built from this item's own netto and netto-without-VAT differences rather than from
            // the PLUs' separate VAT figures.
            var priceNetto = this.GetRetailPriceNetto(stockTransferDiscountRate);
            var priceNettoWithoutVat = this.GetRetailPriceNettoWithoutVat(stockTransferDiscountRate);

            return priceNetto - priceNettoWithoutVat;
        }

        /// <summary>
        /// Difference between the two PLUs' profits at the given transfer rate.
        /// </summary>
        public Money GetProfit(decimal stockTransferDiscountRate) =>
            (this.SourcePlu?.GetProfit(stockTransferDiscountRate)).Subtract(this.DestinationPlu?.GetProfit(stockTransferDiscountRate)).Value;
    }
}
