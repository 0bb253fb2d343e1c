/*
 * Payment type categories numbered from 1, so the default value 0 matches no member.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum PaymentTypeCategory
    {
        Cash = 1,

        CreditCard,

        Other
    }
}
