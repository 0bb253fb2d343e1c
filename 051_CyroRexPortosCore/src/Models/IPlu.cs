/*
 * Read-only view of a PLU covering pricing, stock, packaging, images, ordering and
 * per-purchase-type data, plus default-implemented helpers derived from those properties.
 * Companion interfaces describe images, packaging, price history items, receipt items and the
 * purchase-type collection. SortHint is the only settable member of IPlu.
 */
using CyroRex.Math;
using CyroRex.Portos.Core.Models.Primitives;
using CyroRex.StronglyConnectedComponents;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Core.Models
{
    public interface IPlu
    {
        #region Properties

        string Id { get; }

        IReadOnlyCollection<string> OrderEndpointNames { get; }

        string ArticleCategoryLabel { get; }

        int? CourseNumber { get; }

        VatCategory VatCategory { get; }

        #region Basic

        /// <summary>
        /// Returns primary PLU code.
        /// </summary>
        int Code { get; }

        string StockName { get; }

        string Name { get; }

        string Description { get; }

        /// <summary>
        /// Displayed in the web shop and printed on customer tickets.
        /// </summary>
        string CustomerDescription { get; }

        IReadOnlyCollection<string> Codes { get; }

        UnitPrice RetailPrice { get; }

        #endregion

        #region Quantity

        /// <summary>
        /// Nullable so that a PLU can have no stock quantity, in which case
        /// IsStockQuantitySufficient returns null.
        /// </summary>
        Quantity? StockQuantity { get; }

        UnitPrice? StockValue { get; }

        UnitPrice? LastPurchasePrice { get; }

        #endregion

        bool IsSplittable { get; }

        bool IsDiscountAllowed { get; }

        bool IsActive { get; }

        bool IsPriceFixed { get; }

        PluType Type { get; }

        IReadOnlyCollection<IPluReceiptItem> Receipt { get; }

        string Unit { get; }

        Quantity? MinStockQuantity { get; }

        IReadOnlyCollection<IPluPriceHistoryItem> PriceHistory { get; }

        string Color { get; }

        IPluPackaging Packaging { get; }

        TaxFreeReason? SpecialRegulation { get; }

        bool IsCashbackAllowed { get; }

        bool IsFavorite { get; }

        int? SortHint { get; set; }

        IReadOnlyCollection<IPluImage> Images { get; }

        IReadOnlyCollection<PluOrderingItem> Ordering { get; }

        IPluPurchaseTypes PurchaseTypes { get; }

        #endregion

        #region Helpers

        /// <summary>
        /// These are default interface members built from OrderEndpointNames, CourseNumber and
        /// Color, so OrderEndpointNames must not be null, and HasColor treats a whitespace-only
        /// color as none. IsStockQuantitySufficient below is null without a StockQuantity and
        /// otherwise tests Amount &gt;= 1, so 0.5 gives false and 1 gives true.
        /// </summary>
        bool HasOrderEndpoint => OrderEndpointNames.Count > 0;
        bool HasCourseNumber => CourseNumber.HasValue;
        bool HasColor => !string.IsNullOrWhiteSpace(Color);

        /// <summary>
        /// Whether stock quantity allows taking one piece of item from stock.
        /// </summary>
        bool? IsStockQuantitySufficient =>
            StockQuantity is null ? null : StockQuantity.Value.Amount >= 1;

        /// <summary>
        /// Average purchase price of the stock.
        /// </summary>
        UnitPrice? AveragePurchasePrice { get; }

        #endregion
    }

    public interface IPluImage
    {
        string Url { get; }
        string Alt { get; }
    }

    /// <summary>
    /// Volume as a measured quantity, plus an optional link to another PLU through PackagePluId.
    /// </summary>
    public interface IPluPackaging
    {
        IMeasureQuantity Volume { get; }

        /// <summary>
        /// Identifier of the associated package (e.g. beer when this PLU is a barrel,
        /// or a return coupon when this PLU is cola).
        /// </summary>
        PluId? PackagePluId { get; }

        bool UsePackagePluOnSale { get; }
    }

    /// <summary>
    /// One entry of PriceHistory: a date paired with a retail price.
    /// </summary>
    public interface IPluPriceHistoryItem
    {
        System.DateTime Date { get; }
        UnitPrice RetailPrice { get; }
    }

    /// <summary>
    /// Enumerable of PluPurchaseType entries addressed by PurchaseType. TryGetForPurchaseType
    /// follows the Try pattern, and NotNullWhen(true) means the out value is non-null whenever it
    /// returns true.
    /// </summary>
    public interface IPluPurchaseTypes : IEnumerable<PluPurchaseType>
    {
        PluPurchaseType GetForPurchaseTypeOrDefault(PurchaseType purchaseType);
        bool TryGetForPurchaseType(PurchaseType purchaseType, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out PluPurchaseType? pluPurchaseType);
        bool IsEnabled(PurchaseType purchaseType);
        VatCategory? GetVatCategory(PurchaseType? purchaseType);
        PluPurchaseType GetOrCreateForPurchaseType(PurchaseType purchaseType);
    }

    /// <summary>
    /// One entry of the Receipt collection: a PLU id and a quantity.
    /// </summary>
    public interface IPluReceiptItem
    {
        PluId PluId { get; }
        Quantity Quantity { get; }
    }
}
