/*
 * Compares one ticket item with its original, centred on quantity: QuantityDelta is the new amount
 * minus the old one, with a missing side counting as zero. The other properties build on that
 * value and on the base class's IsUpdated and IsDeleted flags.
 */
using CyroRex.Math;

namespace CyroRex.mPOS.Core.Models.Deltas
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
                var origRate = this.OriginalInstance?.DiscountRate ?? decimal.Zero;
                var newRate = this.Instance?.DiscountRate ?? decimal.Zero;
                // A deleted item never reports a discount change.
                return !IsDeleted && origRate != newRate;
            }
        }

        public Quantity QuantityDelta
        {
            get
            {
                var oldAmount = this.OriginalInstance?.Quantity.Amount ?? decimal.Zero;
                var newAmount = this.Instance?.Quantity.Amount ?? decimal.Zero;
                // The unit comes from the original when there is one, else from the current item.
                // Example: 3 pcs becoming 5 pcs gives +2 pcs, and a deleted item of 4 gives -4.
                var unit = this.OriginalInstance?.Quantity.Unit ?? this.Instance.Quantity.Unit;
                return new Quantity(newAmount - oldAmount, unit);
            }
        }

        public bool IsQuantityDecreased
        {
            get { return this.QuantityDelta.Amount < decimal.Zero; }
        }

        public bool IsQuantityChanged
        {
            get { return this.QuantityDelta.Amount != decimal.Zero; }
        }

        /// <summary>
        /// A deleted item has no current instance, so its original PLU decides whether an order
        /// endpoint is involved.
        /// </summary>
        public bool IsOrderPending => IsQuantityChanged &&
                ( (!IsDeleted && Instance.Plu.HasOrderEndpoint) ||
                  (IsDeleted && OriginalInstance.Plu.HasOrderEndpoint) );

        public bool IsQuantityChangedToNegativeValue
        {
            get
            {
                // Only updates that cross from zero or above to below zero count: 2 to -1 is true,
                // while -2 to -3 or a new item created at -1 is false.
                if (IsUpdated &&
                    OriginalInstance.Quantity.Amount >= 0 &&
                    Instance.Quantity.Amount < 0)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
