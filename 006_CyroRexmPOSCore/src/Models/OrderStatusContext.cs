/*
 * Holds one settable OrderStatus, which every holder of the same instance sees.
 */
namespace CyroRex.mPOS.Core.Models
{
    public sealed class OrderStatusContext
    {
        public OrderStatus Status { get; set; }
    }
}
