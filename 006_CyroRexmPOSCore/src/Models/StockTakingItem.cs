/*
 * One counted line of a stock taking: the expected quantity of a PLU and, once entered, its actual
 * quantity. Comparisons and the quantity delta use lifted nullable operators. While ActualQuantity
 * is null, every comparison is false, the status is Unknown and both money deltas are null.
 */
namespace CyroRex.mPOS.Core.Models
{
    using Math;

    public sealed class StockTakingItem
    {
        public Quantity ExpectedQuantity { get; set; }
        public Quantity? ActualQuantity { get; set; }
        public StockTakingItemPlu Plu { get; set; }
        
        public bool HasShortageQuantity => ActualQuantity < ExpectedQuantity;
        public bool HasSurplusQuantity => ActualQuantity > ExpectedQuantity;
        public bool HasEqualQuantity => ActualQuantity == ExpectedQuantity;
        /// <summary>
        /// The HasValue guard is required because the lifted != returns true when ActualQuantity is
        /// null.
        /// </summary>
        public bool HasInequalQuantity => ActualQuantity.HasValue && ActualQuantity != ExpectedQuantity;

        public StockTakingItemQuantityDifferenceStatus QuantityDifferenceStatus
        {
            get
            {
                // Checked in the order shortage, surplus, equal; an actual 3 against an expected 5
                // gives Shortage.
                if (HasShortageQuantity)
                    return StockTakingItemQuantityDifferenceStatus.Shortage;

                if (HasSurplusQuantity)
                    return StockTakingItemQuantityDifferenceStatus.Surplus;

                if (HasEqualQuantity)
                    return StockTakingItemQuantityDifferenceStatus.None;

                return StockTakingItemQuantityDifferenceStatus.Unknown;
            }
        }

        public Quantity? QuantityDelta => ActualQuantity - ExpectedQuantity;

        public Money? AmountDeltaInPurchasePrice
        {
            get
            {
                Money? result = null;
                var quantityDelta = QuantityDelta;

                // Plu is read only when a delta exists, and must then be set. Example: actual 8
                // against expected 10 gives a delta amount of −2, so a unit purchase price of 4
                // yields −8.
                if (quantityDelta != null)
                    result = Plu.UnitPurchasePrice * quantityDelta.Value.Amount;

                return result;
            }
        }

        public Money? AmountDeltaInRetailPrice
        {
            get
            {
                Money? result = null;
                var quantityDelta = QuantityDelta;

                if (quantityDelta != null)
                    result = Plu.UnitRetailPrice * quantityDelta.Value.Amount;

                return result;
            }
        }
    }

    public sealed class StockTakingItemPlu
    {
        public string Name { get; set; }
        public int Code { get; set; }
        public PluCodes Codes { get; set; }
        public string StockName { get; set; }
        public string ArticleCategoryLabel { get; set; }
        public VatInfo Vat { get; set; }
        public Money UnitPurchasePrice { get; set; }
        public Money UnitRetailPrice { get; set; }
    }
}
