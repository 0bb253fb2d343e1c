/*
 * One aggregated sales row for the CSV export. CanMergeWith treats two rows as the same product
 * when seven descriptive fields match, and Merge adds the other row's quantity and total into this
 * one.
 */
using System;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.Sale.Services.CSV.Models;

internal sealed class PluSalesItem
{
    public string? StockName { get; set; }

    public decimal Code { get; set; }

    public string? Codes { get; set; }

    public string? Name { get; set; }

    public decimal Quantity { get; set; }

    public string? QuantityUnit { get; set; }

    public decimal TotalPriceNettoWithVat { get; set; }

    public string? ArticleCategoryLabel { get; set; }

    public PluType Type { get; set; }

    public decimal VatRate { get; set; }

    public bool CanMergeWith(PluSalesItem item)
    {
        if (item is null)
        {
            throw new ArgumentNullException(nameof(item));
        }

        // Codes, Quantity and TotalPriceNettoWithVat are not compared, so rows that differ only in
        // Codes still merge and keep this row's Codes.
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
        if (item is null)
        {
            throw new ArgumentNullException(nameof(item));
        }

        // Rejecting mismatches keeps summed quantities and totals from mixing different products,
        // units or VAT rates.
        if (CanMergeWith(item) == false)
        {
            throw new ArgumentException($"Attempt to merge two non-mergeable plu sales items");
        }

        Quantity += item.Quantity;
        TotalPriceNettoWithVat += item.TotalPriceNettoWithVat;
    }
}
