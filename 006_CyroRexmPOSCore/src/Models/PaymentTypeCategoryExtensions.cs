/*
 * Treats every payment category except Cash as cashless, so any value other than Cash returns
 * true.
 */
namespace CyroRex.mPOS.Core.Models
{
    public static class PaymentTypeCategoryExtensions
    {
        public static bool IsCashless(this PaymentTypeCategory paymentTypeCategory)
        {
            return paymentTypeCategory != PaymentTypeCategory.Cash;
        }
    }
}
