/*
 * Per-PLU sales totals. Each Add adds quantity, revenue with VAT and revenue without VAT. Cost is
 * recorded either by expanding the PLU's receipt recursively into leaf ingredient entries or,
 * without a receipt, from its PurchasePriceWithoutVat. GetCostWithoutVat sums ingredient purchase
 * prices and these direct costs. The constructor zeroes all totals in the first PLU's unit and
 * currency, then adds that PLU.
 */
using CyroRex.Math;
using CyroRex.Math.Extensions;
using CyroRex.Portos.Core;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.SaleStats.Models;

internal sealed class SaleStatsPlu : IReadOnlySaleStatsPlu, IProfitCalculable
{
    private readonly List<SaleStatsPluReceiptItem> receiptItems;
    private readonly string currencyLabel;

    public SaleStatsPlu(StockTransferItemPlu plu, DiscountRate stockTransferDiscountRate)
    {
        if (plu is null)
        {
            throw new ArgumentNullException(nameof(plu));
        }

        // Currency comes from the first PLU's retail price and is reused for every zero total and
        // for the cost sum.
        currencyLabel = plu.UnitRetailPrice.CurrencyLabel;
        receiptItems = new List<SaleStatsPluReceiptItem>();

        PluId = plu.GetPluId();
        PluType = plu.Type;
        Name = plu.Name;
        TotalQuantity = new Quantity(0, plu.Quantity.Unit);
        TotalRevenueWithVat = new Price(0, currencyLabel);
        TotalRevenueWithoutVat = new Price(0, currencyLabel);
        CostsWithoutVat = new Price(0, currencyLabel);

        Add(plu, stockTransferDiscountRate);
    }


    public PluId PluId { get; }

    public PluType PluType { get; }

    public string Name { get; }

    public Quantity TotalQuantity { get; private set; }

    public Price TotalRevenueWithVat { get; private set; }

    public Price TotalRevenueWithoutVat { get; private set; }

    /// <summary>
    /// Holds only costs of PLUs sold without a receipt; receipt-based cost lives in receiptItems.
    /// </summary>
    Price CostsWithoutVat { get; set; }

    public IReadOnlyList<IReadOnlySaleStatsPluReceiptItem> ReceiptItems => receiptItems;
    Price IProfitCalculable.GetRevenueWithoutVat()
    {
        return TotalRevenueWithoutVat;
    }

    public Price GetCostWithoutVat()
    {
        var receiptItemsPurchasePrice = ReceiptItems
            .Select(i => i.TotalPurchasePriceWithoutVat)
            .SumOrCreateDefault(currencyLabel);

        return receiptItemsPurchasePrice + CostsWithoutVat;
    }

    public void Add(StockTransferItemPlu plu, DiscountRate stockTransferDiscountRate)
    {
        if (plu == null)
        {
            throw new ArgumentNullException(nameof(plu));
        }

        if (PluId != plu.GetPluId())
        {
            throw new InvalidOperationException("PluId mismatch.");
        }

        TotalQuantity += plu.Quantity.Amount;
        TotalRevenueWithVat += plu.GetRetailPriceNetto(stockTransferDiscountRate).Amount;
        // Revenue without VAT takes the same discounted netto price and passes it through
        // SubctractPercentage with the PLU's VAT rate.
        TotalRevenueWithoutVat += plu.GetRetailPriceNetto(stockTransferDiscountRate).SubctractPercentage(plu.Vat.Rate).Amount;

        // A receipt takes precedence: when one is present, the sold PLU's PurchasePriceWithoutVat
        // is ignored.
        if (plu.Receipt is not null)
        {
            var pluQuantity = plu.Quantity.Amount;

            foreach (var receiptPlu in plu.Receipt)
            {
                AddReceiptItem(receiptPlu, pluQuantity);
            }
        }
        else if (plu.PurchasePriceWithoutVat is not null)
        {
            CostsWithoutVat += (Price)plu.PurchasePriceWithoutVat.Value;
        }
    }

    private void AddReceiptItem(StockTransferItemPlu plu, decimal quantityFactor = 1)
    {
        if (plu is null)
        {
            throw new ArgumentNullException(nameof(plu));
        }

        // Nested receipts multiply factors down the tree. Take 2 sold of an item whose receipt
        // holds 3 of a sub-item, which in turn holds 0.5 of an ingredient. This is called with
        // factor 2, then 2 × 3 = 6, and records 0.5 × 6 = 3 of the ingredient.
        if (plu.Receipt is not null)
        {
            var factor = quantityFactor * plu.Quantity.Amount;

            foreach (var item in plu.Receipt)
            {
                AddReceiptItem(item, factor);
            }

            return;
        }

        var pluId = plu.GetPluId();
        // Leaves with the same PluId from different branches or sales merge into one receipt item.
        var receiptItem = receiptItems.FirstOrDefault(i => i.PluId == pluId);

        if (receiptItem is null)
        {
            receiptItems.Add(new SaleStatsPluReceiptItem(plu, quantityFactor));
        }
        else
        {
            receiptItem.Add(plu, quantityFactor);
        }
    }
}
