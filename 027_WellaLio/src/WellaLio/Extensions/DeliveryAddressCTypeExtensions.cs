/*
 * Converts a deserialized delivery address into the core type, carrying only its postal code
 * across.
 */
using WellaLio.Core.Data;
using WellaLio.Factories;

namespace WellaLio.Extensions
{
    internal static class DeliveryAddressCTypeExtensions
    {
        internal static IdentityDeliveryAddress ToIdentityDeliveryAddress(this IdentityHelper.DeliveryAddressCType self)
        {
            return new IdentityDeliveryAddress(self.PostalCode);
        }
    }
}
