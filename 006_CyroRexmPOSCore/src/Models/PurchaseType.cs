/*
 * How a purchase is made: walk-in, take-away or delivery; zero means unknown.
 */
namespace CyroRex.mPOS.Core.Models
{
    public enum PurchaseType
    {
        Unknown = 0x00,
        WalkIn = 0x01,
        TakeAway = 0x02,
        Delivery = 0x03
    }
}
