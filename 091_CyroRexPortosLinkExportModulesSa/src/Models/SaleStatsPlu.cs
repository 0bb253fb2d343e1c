/*
 * Aggregates every sale of one PLU: quantity, revenue with and without VAT after the transfer
 * discount, and cost without VAT. Cost comes from the PLU's receipt, flattened recursively into
 * leaf receipt items with multiplied quantities. When a sale has no receipt, cost comes from the
 * PLU's own purchase price instead. GetCostWithoutVat adds both sources together.
 */
using CyroRex.Collections.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

using CyroRex.mPOS.Core.Models;
using CyroRex.Math;
using CyroRex.Math.Extensions;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Models
{
    internal sealed class SaleStatsPlu : IProfitCalculable
    {
        private readonly List<SaleStatsPluReceiptItem> receiptItems;
        private readonly string currencyLabel;

        public SaleStatsPlu(StockTransferItemPlu plu, decimal stockTransferDiscountRate)
        {
            if (plu is null)
            {
                throw new ArgumentNullException(nameof(plu));
            }

            // All money totals take the currency of the first sale's unit retail price, and the
            // quantity takes that sale's unit. Later sales are added onto these totals.
            this.currencyLabel = plu.UnitRetailPrice.CurrencyLabel;
            this.receiptItems = new List<SaleStatsPluReceiptItem>();

            this.PluId = plu.GetPluId();
            this.PluType = plu.Type;
            this.Name = plu.Name;
            this.TotalQuantity = new Math.Quantity(decimal.Zero, plu.Quantity.Unit);
            this.TotalRevenueWithVat = new Math.Money(decimal.Zero, this.currencyLabel);
            this.TotalRevenueWithoutVat = new Math.Money(decimal.Zero, this.currencyLabel);
            this.CostsWithoutVat = new Math.Money(decimal.Zero, this.currencyLabel);

            // The constructor records the first sale itself, so a new instance always holds at
            // least one sale.
            this.Add(plu, stockTransferDiscountRate);
        }

        /// <summary>
        /// Identifier of this PLU. 
        /// </summary>
        public PluId PluId { get; }

        /// <summary>
        /// Type of PLU. 
        /// </summary>
        public PluType PluType { get; }

        /// <summary>
        /// Name of PLU.
        /// </summary>
        public string Name { get; }

        public Math.Quantity TotalQuantity { get; private set; }

        /// <summary>
        /// Total revenue is total amount which should be paid (total turnover). 
        /// </summary>
        public Money TotalRevenueWithVat { get; private set; }

        public Money TotalRevenueWithoutVat { get; private set; }

        /// <summary>
        /// Costs without VaT which were not taken into account with <see cref="ReceiptItems"/>.
        /// Usually, <see cref="CostsWithoutVat"/> and <see cref="ReceiptItems"/> should be used via <see cref="GetCostWithoutVat"/>.
        /// </summary>
        private Money CostsWithoutVat { get; set; }

        public IReadOnlyList<SaleStatsPluReceiptItem> ReceiptItems { get => receiptItems; }

        Money IProfitCalculable.GetRevenueWithoutVat() => TotalRevenueWithoutVat;

        public Money GetCostWithoutVat()
            => this.ReceiptItems
            .SumOrDefault(i => i.TotalPurchasePriceWithoutVat, this.currencyLabel) + CostsWithoutVat;

        public void Add(StockTransferItemPlu plu, decimal stockTransferDiscountRate)
        {
            if (plu is null)
            {
                throw new ArgumentNullException(nameof(plu));
            }

            if (this.PluId != plu.GetPluId())
            {
                throw new InvalidOperationException("PluId mismatch.");
            }

            this.TotalQuantity += plu.Quantity.Amount;
            // Revenue uses the retail price after applying the stock transfer discount rate, both
            // with and without VAT.
            this.TotalRevenueWithVat += plu.GetRetailPriceNetto(stockTransferDiscountRate).Amount;
            this.TotalRevenueWithoutVat += plu.GetRetailPriceNettoWithoutVat(stockTransferDiscountRate).Amount;

            // When a receipt exists, its components supply the cost, and the PLU's own purchase
            // price is ignored for this sale.
            if (!plu.Receipt.IsNullOrEmpty())
            {
                // Component quantities are scaled by the sold quantity. Example: selling 2 of a
                // PLU whose receipt lists 3 of A records 6 of A.
                var quantityFactor = plu.Quantity.Amount;
                foreach (var receiptPlu in plu.Receipt)
                {
                    this.AddReceiptItem(receiptPlu, quantityFactor);
                }
            }
            else if (plu.PurchasePriceWithoutVat.HasValue)
            {
                // The purchase price is added as given; it is not multiplied by the sold quantity
                // here.
                this.CostsWithoutVat = this.CostsWithoutVat + plu.PurchasePriceWithoutVat.Value;
            }
        }
        
        private void AddReceiptItem(StockTransferItemPlu plu, decimal quantityFactor = 1)
        {
            if (plu is null)
            {
                throw new ArgumentNullException(nameof(plu));
            }

            if (!plu.Receipt.IsNullOrEmpty())
            {
                // Nested receipts multiply their factors. With 2 sold, 3 of A per unit and 0.5 of
                // B per A, A's components get factor 6, giving 0.5 × 6 = 3 of B. Only leaf PLUs
                // become receipt items; intermediate PLUs are not recorded.
                var nestedQuantityFactor = quantityFactor * plu.Quantity.Amount;
                foreach (var nestedPlu in plu.Receipt)
                {
                    this.AddReceiptItem(nestedPlu, nestedQuantityFactor);
                }

                return;
            }

            var pluId = plu.GetPluId();
            // Leaf items are merged by PluId, so a component reached through several branches or
            // sales accumulates in one entry.
            var receiptItem = this.receiptItems.FirstOrDefault(i => i.PluId == pluId);

            if (receiptItem is null)
            {
                this.receiptItems.Add(new SaleStatsPluReceiptItem(plu, quantityFactor));
                return;
            }

            receiptItem.Add(plu, quantityFactor);
            return;
        }
    }
}
