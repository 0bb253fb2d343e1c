/*
 * How a purchase is fulfilled; Unknown is 0, the value of an unset field.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum PurchaseType
    {
        Unknown,
        WalkIn,
        TakeAway,
        Delivery
    }
}
