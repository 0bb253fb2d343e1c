/*
 * Compares one ticket item with its original and derives discount, quantity and order flags from
 * the difference. The quantity difference is the new amount minus the old one, with a missing side
 * counted as zero, and most of the other flags build on it.
 */
using CyroRex.Math;

namespace CyroRex.Portos.Core.Models.Deltas
{
    public class TicketItemDelta : Delta<TicketItem>
    {
        public TicketItemDelta(TicketItem item, TicketItem originalItem)
            : base(item, originalItem)
        {
        }

        public bool IsDiscountChanged
        {
            get
            {
                decimal oldValue = OriginalInstance?.DiscountRate is DiscountRate oldRate ? (decimal)oldRate : decimal.Zero;
                decimal newValue = Instance?.DiscountRate is DiscountRate newRate ? (decimal)newRate : decimal.Zero;

                // A deleted item never reports a discount change, even when its rate would go from
                // 0.1 to zero.
                return IsDeleted ? false : oldValue != newValue;
            }
        }

        public Quantity QuantityDelta
        {
            get
            {
                decimal oldAmount = OriginalInstance?.Quantity.Amount ?? decimal.Zero;
                decimal newAmount = Instance?.Quantity.Amount ?? decimal.Zero;

                // The unit comes from the original item and falls back to the current one, so at
                // least one side must be present.
                string unit = OriginalInstance?.Quantity.Unit ?? Instance.Quantity.Unit;

                // Example: original 3 and current 1 give -2. A deleted item with quantity 3 gives
                // -3.
                return new Quantity(newAmount - oldAmount, unit);
            }
        }

        public bool IsQuantityDecreased => QuantityDelta.Amount < decimal.Zero;

        public bool IsQuantityChanged => QuantityDelta.Amount != decimal.Zero;

        public bool HasUnallowedQuantityChange =>
            IsUpdated
            && Instance.IsQuantityFixed
            && IsQuantityChanged;

        /// <summary>
        /// Plu is read from the side that exists: the current item, or the original one when the
        /// item is deleted.
        /// </summary>
        public bool IsOrderPending =>
            IsQuantityChanged
            && ((!IsDeleted && Instance.Plu.HasOrderEndpoint)
            || (IsDeleted && OriginalInstance.Plu.HasOrderEndpoint));

        public bool IsQuantityChangedToNegativeValue
        {
            get
            {
                if (IsUpdated)
                {
                    // Only a move from zero or above to below zero counts: 2 to -1 gives true,
                    // while -1 to -2 gives false.
                    if (OriginalInstance.Quantity.Amount >= decimal.Zero)
                    {
                        return Instance.Quantity.Amount < decimal.Zero;
                    }
                }

                return false;
            }
        }
    }
}
