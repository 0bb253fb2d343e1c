/*
 * Read-only receipt line for a PLU: identity, name, quantity and total purchase price without VAT.
 */
using CyroRex.Math;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.SaleStats.Models;

internal interface IReadOnlySaleStatsPluReceiptItem
{
    PluId PluId { get; }
    string Name { get; }
    Quantity TotalQuantity { get; }
    Price TotalPurchasePriceWithoutVat { get; }
}
