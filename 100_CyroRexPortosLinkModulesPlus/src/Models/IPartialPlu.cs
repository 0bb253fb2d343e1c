/*
 * Partial Plu record with a name and a stock name; its id, stock quantity change and price are
 * read through Try methods that return false when no value can be produced.
 */
using System.Diagnostics.CodeAnalysis;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Business.Models.Synchronization;
using CyroRex.Portos.Link.Modules.Plus.Services;

namespace CyroRex.Portos.Link.Modules.Plus.Models;

internal interface IPartialPlu : IPartial<Plu>
{
    bool TryGetPluId(out PluId pluId);

    /// <summary>
    /// When the method returns true, the out value is not null.
    /// </summary>
    bool TryGetStockQuantityDelta([NotNullWhen(true)] out decimal? stockQuantityDelta);

    /// <summary>
    /// Takes a VAT rate provider and a currency label to build the price excluding VAT; when it
    /// returns true, the out value is not null.
    /// </summary>
    bool TryGetRetailPriceExcludingVat(IVatRateProvider vatRateProvider, string currencyLabel, [NotNullWhen(true)] out UnitPrice? retailPrice);

    string Name { get; }

    string StockName { get; }
}
