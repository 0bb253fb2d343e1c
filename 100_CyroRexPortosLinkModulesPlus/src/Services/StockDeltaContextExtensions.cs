/*
 * Extension methods that turn PLU quantity changes held in an IStockDeltaContext into closed stock
 * transfers. The income and outcome entry points keep deltas that have a new instance and a
 * positive or negative quantity change, respectively. They hand those deltas to a shared builder
 * routine that takes the currency from the first delta and adds one item per delta. Each item
 * carries a PLU line with a unit purchase price picked from fallbacks, and receipt components are
 * expanded recursively from the context's new PLU instances. VAT is resolved by category and
 * throws when no new VAT instance has that category.
 */
using CyroRex.Math;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Link.Business.Builders;
using CyroRex.Portos.Link.Modules.Plus.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace CyroRex.Portos.Link.Modules.Plus.Services;

internal static class StockDeltaContextExtensions
{
    /// <summary>
    /// Returns false with a null transfer when no PLU has a positive change; deltas without a new
    /// instance are never included.
    /// </summary>
    public static bool TryGetIncomeStockTransfer(this IStockDeltaContext self, IPortosPrincipal principal, [NotNullWhen(true)] out StockTransfer? stockTransfer)
    {
        if (self is null) throw new ArgumentNullException(nameof(self));

        var pluDeltas = self.Plus.Where(i =>
        {
            if (i.NewInstance is not null && i.StockQuantityDelta.HasValue)
                return i.StockQuantityDelta.Value.Amount > 0;

            return false;
        }).ToArray();

        return self.TryGetStockTransfer(pluDeltas, principal, StockTransferType.Income, out stockTransfer);
    }

    /// <summary>
    /// A delta of -3 yields an outcome item whose source PLU has quantity 3, because the sign is
    /// dropped when the item is built.
    /// </summary>
    public static bool TryGetOutcomeStockTransfer(this IStockDeltaContext self, IPortosPrincipal principal, [NotNullWhen(true)] out StockTransfer? stockTransfer)
    {
        if (self is null) throw new ArgumentNullException(nameof(self));

        var pluDeltas = self.Plus.Where(i =>
        {
            if (i.NewInstance is not null && i.StockQuantityDelta.HasValue)
                return i.StockQuantityDelta.Value.Amount < 0;

            return false;
        }).ToArray();

        return self.TryGetStockTransfer(pluDeltas, principal, StockTransferType.Outcome, out stockTransfer);
    }

    private static bool TryGetStockTransfer(this IStockDeltaContext self, IReadOnlyList<PluDelta> pluDeltas, IPortosPrincipal principal, StockTransferType type, [NotNullWhen(true)] out StockTransfer? stockTransfer)
    {
        // Besides returning false on an empty list, this guard ensures pluDeltas[0] exists for the
        // currency lookup below.
        if (pluDeltas.Count == 0)
        {
            stockTransfer = default;
            return false;
        }

        // The currency comes from the first delta only; both callers keep just deltas with a new
        // instance, which is what the null-forgiving operator relies on.
        var currencyLabel = pluDeltas[0].NewInstance!.RetailPrice.CurrencyLabel;
        var stockTransferBuilder = new StockTransferBuilder(principal, currencyLabel, type)
            .TrySetClosed()
            .SetNote("Importované z aplikácie PORTOS Link");

        foreach (var pluDelta in pluDeltas)
        {
            var stockTransferItem = self.CreateStockTransferItem(pluDelta);
            stockTransferBuilder.AddItem(stockTransferItem);
        }

        stockTransfer = stockTransferBuilder.Build();
        return true;
    }

    private static StockTransferItem CreateStockTransferItem(this IStockDeltaContext self, PluDelta pluDelta)
    {
        if (self is null) throw new ArgumentNullException(nameof(self));
        if (pluDelta is null) throw new ArgumentNullException(nameof(pluDelta));

        var stockQuantityDelta = pluDelta.StockQuantityDelta;
        // Deltas from the public entry points never reach this, since their filters drop missing
        // and zero changes.
        if (!stockQuantityDelta.HasValue || stockQuantityDelta.Value.Amount == 0)
            throw new InvalidOperationException("Cannot compose stock transfer item from instance with no stock quantity delta.");

        // The original instance is used only when no new instance exists, which the public entry
        // points already exclude.
        var plu = pluDelta.NewInstance ?? pluDelta.OriginalInstance!;
        var isIncome = stockQuantityDelta.Value.Amount > 0;

        var unitPurchasePrice = GetUnitPurchasePrice(isIncome, pluDelta.OriginalInstance, pluDelta.NewInstance);
        var stockTransferItemPlu = self.CreateStockTransferItemPlu(plu, stockQuantityDelta.Value, unitPurchasePrice);

        // Exactly one side is set: the destination for income, the source for outcome.
        return new()
        {
            DestinationPlu = isIncome ? stockTransferItemPlu : null,
            SourcePlu = isIncome ? default : stockTransferItemPlu,
        };
    }

    /// <summary>
    /// For income, the new PLU's last purchase price is used, else the original's average, else the
    /// original's last; for outcome, only the original's average, then last; null if none is
    /// present.
    /// </summary>
    private static Money? GetUnitPurchasePrice(bool isIncome, Plu? originalPlu, Plu? newPlu)
    {
        var unitPrice = isIncome
            ? newPlu?.LastPurchasePrice ?? originalPlu?.AveragePurchasePrice ?? originalPlu?.LastPurchasePrice
            : originalPlu?.AveragePurchasePrice ?? originalPlu?.LastPurchasePrice;

        return (Money?)unitPrice;
    }

    private static StockTransferItemPlu CreateStockTransferItemPlu(this IStockDeltaContext self, Plu plu, Quantity quantity, Money? unitPurchasePrice)
    {
        if (plu is null) throw new ArgumentNullException(nameof(plu));

        // The sign of the parent quantity also decides the price fallbacks used for each receipt
        // component.
        var isIncome = quantity.Amount > 0;
        var receiptItems = (List<StockTransferItemPlu>?)null;

        if (plu.Receipt is not null && plu.Receipt.Count > 0)
        {
            receiptItems = new();

            foreach (var receiptItem in plu.Receipt)
            {
                // Components whose PLU id matches no new PLU instance are left out of the receipt.
                var receiptItemPlu = self.GetPluOrDefault(receiptItem.PluId);
                if (receiptItemPlu is not null)
                {
                    // The per-unit component quantity is scaled by the parent's signed amount,
                    // e.g. 0.5 per unit with a parent change of -4 gives -2, later stored as 2.
                    var receiptItemQuantity = receiptItem.Quantity * quantity.Amount;
                    // The component is passed as the original instance with no new one, so income
                    // also falls back to its average, then last, purchase price.
                    var receiptItemUnitPurchasePrice = GetUnitPurchasePrice(isIncome, receiptItemPlu, null);
                    var receiptStockTransferItemPlu = self.CreateStockTransferItemPlu(receiptItemPlu, receiptItemQuantity, receiptItemUnitPurchasePrice);
                    receiptItems.Add(receiptStockTransferItemPlu);
                }
            }
        }

        var vat = self.GetVat(plu.VatCategory);

        return new()
        {
            Code = plu.Code,
            DiscountRate = default,
            IsDiscountAllowed = plu.IsDiscountAllowed,
            Name = plu.Name,
            Note = null,
            Quantity = new(System.Math.Abs(quantity.Amount), quantity.Unit),
            Receipt = receiptItems,
            StockName = plu.StockName,
            Type = plu.Type,
            UnitPurchasePrice = (UnitPrice?)unitPurchasePrice,
            UnitRetailPrice = plu.RetailPrice,
            Vat = VatInfo.Create(vat),
        };
    }

    /// <summary>
    /// Returns the first new PLU instance whose ids match, or null when none does.
    /// </summary>
    private static Plu? GetPluOrDefault(this IStockDeltaContext self, PluId pluId)
        => self.Plus.FirstOrDefault(i =>
        {
            var newInstance = i.NewInstance;
            if (newInstance is null) return false;
            return newInstance.HasPluId(pluId);
        })?.NewInstance;

    private static IVatInfo GetVat(this IStockDeltaContext self, VatCategory vatCategory)
    {
        // Only new VAT instances are searched, so a category present solely in an original
        // instance throws.
        var vat = self.Vats.FirstOrDefault(i => i.NewInstance?.Category == vatCategory)?.NewInstance;
        if (vat is null)
            throw new InvalidOperationException($"Vat category {vatCategory} is not found.");

        return vat;
    }
}
