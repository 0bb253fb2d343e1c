using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Extensions
{
    /// <summary>
    /// These helpers change ticket item quantities by a delta.
    /// </summary>
    public static class TicketItemExtensions
    {
        /// <summary>
        /// Increases the <see cref="TicketItem"/> quantity by the specified amount.
        /// If quantity modifies validity or product is not simple (bundle),
        /// TicketItem will be removed from tickets collection referred by <see cref="TicketItem.UpdateQuantity(decimal)"/> method.
        /// </summary>
        /// <param name="self">This <see cref="TicketItem"/> instance.</param>
        /// <param name="amount">The quantity amount delta value to increase by.</param>
        public static void IncreaseQuantity(this TicketItem self, decimal amount)
            => self.UpdateQuantity(amount);

        /// <summary>
        /// Decreases the <see cref="TicketItem"/> quantity by the specified amount.
        /// If quantity modifies validity or product is not simple (bundle),
        /// TicketItem will be removed from tickets collection referred by <see cref="TicketItem.UpdateQuantity(decimal)"/> method.
        /// </summary>
        /// <param name="self">This <see cref="TicketItem"/> instance.</param>
        /// <param name="amount">The quantity amount delta value to decrease by.</param>
        public static void DecreaseQuantity(this TicketItem self, decimal amount)
            => self.UpdateQuantity(-amount);

        /// <summary>
        /// This is an exact decimal comparison, so 0.00 counts as zero but 0.0001 does not.
        /// </summary>
        public static bool HasZeroQuantity(this TicketItem self)
            => self.Quantity.Amount == decimal.Zero;
    }
}
