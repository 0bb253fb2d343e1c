/*
 * One aggregated row of the PLU sales CSV. Rows for the same PLU sold in the same unit, category,
 * type and VAT rate are combined by adding their quantity and net total.
 */
using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.Portos.Link.ExportModules.Sale.Services.CSV.Models
{
    internal sealed class PluSalesItem
    {
        public string StockName { get; set; }
        public decimal Code { get; set; }
        public string Codes { get; set; }
        public string Name { get; set; }
        public decimal Quantity { get; set; }
        public string QuantityUnit { get; set; }
        public decimal TotalPriceNettoWithVat { get; set; }
        public string ArticleCategoryLabel { get; set; }
        public PluType Type { get; set; }
        public decimal VatRate { get; set; }

        /// <summary>
        /// Codes, Quantity and TotalPriceNettoWithVat are not compared, so only identity and unit
        /// fields decide whether two rows merge.
        /// </summary>
        public bool CanMergeWith(PluSalesItem item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));

            return item.StockName == StockName
                && item.Code == Code
                && item.Name == Name
                && item.Type == Type
                && item.QuantityUnit == QuantityUnit
                && item.ArticleCategoryLabel == ArticleCategoryLabel
                && item.VatRate == VatRate;
        }

        public void Merge(PluSalesItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            // The guard keeps sums from mixing different units, VAT rates or PLUs when Merge is
            // called directly.
            if (!CanMergeWith(item))
            {
                throw new ArgumentException($"Attempt to merge two non-mergeable plu sales items");
            }

            Quantity += item.Quantity;
            TotalPriceNettoWithVat += item.TotalPriceNettoWithVat;
        }
    }
}
