/*
 * Accumulates one receipt ingredient across sales. Quantity is scaled by the factor passed in from
 * SaleStatsPlu. Purchase cost is the unit purchase price times that scaled quantity, so 1.20 per
 * unit at quantity 3 adds 3.60.
 */
using CyroRex.Math;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.SaleStats.Models;

internal sealed class SaleStatsPluReceiptItem : IReadOnlySaleStatsPluReceiptItem
{
    public SaleStatsPluReceiptItem(StockTransferItemPlu plu, decimal quantityFactor)
    {
        if (plu is null)
        {
            throw new ArgumentNullException(nameof(plu));
        }

        PluId = plu.GetPluId();
        Name = plu.Name;
        TotalQuantity = new Quantity(0, plu.Quantity.Unit);
        // The cost total takes its currency from the PLU's retail price.
        TotalPurchasePriceWithoutVat = new Price(0, plu.UnitRetailPrice.CurrencyLabel);

        Add(plu, quantityFactor);
    }

    public PluId PluId { get; }

    public string Name { get; }

    public Quantity TotalQuantity { get; private set; }

    public Price TotalPurchasePriceWithoutVat { get; private set; }

    public void Add(StockTransferItemPlu plu, decimal quantityFactor)
    {
        if (plu is null)
        {
            throw new ArgumentNullException(nameof(plu));
        }

        if (PluId != plu.GetPluId())
        {
            throw new InvalidOperationException("PluId mismatch.");
        }

        var quantity = plu.Quantity.Amount * quantityFactor;
        TotalQuantity += quantity;

        // Without a unit purchase price the quantity still grows but no cost is added.
        if (plu.UnitPurchasePrice.HasValue)
        {
            TotalPurchasePriceWithoutVat += (plu.UnitPurchasePrice.Value.Amount * quantity);
        }
    }
}
