/*
 * Lifecycle states of an order; Unknown is 0, so an unset status reads as Unknown.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum OrderStatus
    {
        Unknown,
        Created,
        Sent,
        Delivered,
        Refused,
        Failed,
        Accepted,
        ProcessSkipped,
        Processed
    }
}
