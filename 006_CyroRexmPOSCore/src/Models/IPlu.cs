/*
 * A read-only view of a Plu article. It holds identity and codes, VAT category, stock and order
 * endpoint names, retail price, optional stock figures, type, receipt, packaging, price history
 * and per-purchase-type settings.
 */
namespace CyroRex.mPOS.Core.Models
{
    using CyroRex.Math;
    using System;

    public interface IPlu
    {
        string Id { get; }

        OrderEndpointNames OrderEndpointNames { get; }

        string ArticleCategoryLabel { get; }

        Nullable<int> CourseNumber { get; }

        byte VatCategory { get; }

        int Code { get; }

        string StockName { get; }

        string Name { get; }

        string Description { get; }

        PluCodes Codes { get; }

        Money RetailPrice { get; }

        /// <summary>
        /// Stock quantity, stock value and last purchase price are nullable, so an item can carry
        /// no stock figures at all.
        /// </summary>
        Nullable<Quantity> StockQuantity { get; }

        Nullable<Money> StockValue { get; }

        Nullable<Money> LastPurchasePrice { get; }

        bool IsSplittable { get; }

        bool IsDiscountAllowed { get; }

        bool IsActive { get; }

        bool IsPriceFixed { get; }

        PluType Type { get; }

        PluReceipt Receipt { get; }

        string Unit { get; }

        Nullable<Quantity> MinStockQuantity { get; }

        PluPriceHistory PriceHistory { get; }

        string Color { get; }

        PluPackaging Packaging { get; }

        IPluPurchaseTypes PurchaseTypes { get; }
    }
}
