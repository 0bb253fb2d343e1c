/*
 * The categories start at 1 and have no zero member, so a default value matches none of them.
 */
namespace CyroRex.mPOS.Core.Models
{
    public enum PaymentTypeCategory
    {
        Cash = 0x01,
        CreditCard = 0x02,
        Other = 0x03
    }
}
