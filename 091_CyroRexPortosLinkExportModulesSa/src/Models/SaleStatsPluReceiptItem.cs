/*
 * Accumulates one leaf receipt component of a sold PLU. It tracks the total quantity, scaled by
 * the caller's quantity factor, and the total purchase cost without VAT for that quantity.
 */
using System;

using CyroRex.mPOS.Core.Models;

using CyroRex.Math;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Models
{
    internal sealed class SaleStatsPluReceiptItem
    {
        public SaleStatsPluReceiptItem(StockTransferItemPlu plu, decimal quantityFactor)
        {
            if (plu is null)
            {
                throw new ArgumentNullException(nameof(plu));
            }

            this.PluId = plu.GetPluId();
            this.Name = plu.Name;
            this.TotalQuantity = new Quantity(decimal.Zero, plu.Quantity.Unit);
            // The cost total takes the currency label of the component's gross retail price, and
            // the quantity takes the component's unit.
            this.TotalPurchasePriceWithoutVat = new Money(decimal.Zero, plu.RetailPriceBrutto.CurrencyLabel);

            this.Add(plu, quantityFactor);
        }

        public PluId PluId { get; }

        public string Name { get; }

        public Quantity TotalQuantity { get; private set; }

        public Money TotalPurchasePriceWithoutVat { get; private set; }

        public void Add(StockTransferItemPlu plu, decimal quantityFactor)
        {
            if (plu is null)
            {
                throw new ArgumentNullException(nameof(plu));
            }

            if (this.PluId != plu.GetPluId())
            {
                throw new InvalidOperationException("PluId mismatch.");
            }

            // Example: component quantity 0.5 with factor 6 adds 3 units. When a unit purchase
            // price is present, it also adds 3 times the unit purchase price without VAT;
            // otherwise only the quantity grows.
            var quantity = plu.Quantity.Amount * quantityFactor;
            this.TotalQuantity += quantity;

            if (plu.UnitPurchasePrice.HasValue)
            {
                this.TotalPurchasePriceWithoutVat = this.TotalPurchasePriceWithoutVat + plu.UnitPurchasePriceWithoutVat.Value.Amount * quantity;
            }
        }
    }
}
