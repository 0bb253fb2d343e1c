/*
 * Maps a deserialized physical address to the core type, copying its text fields as they are and
 * converting the delivery address only when present, otherwise passing null.
 */
using WellaLio.Core.Data;
using WellaLio.Factories;

namespace WellaLio.Extensions
{
    internal static class PhysicalAddressCTypeExtensions
    {
        internal static IdentityPhysicalAddress ToIdentityPhysicalAddress(this IdentityHelper.PhysicalAddressCType self)
        {
            var deliveryAddress = self.DeliveryAddress?.ToIdentityDeliveryAddress();

            return new IdentityPhysicalAddress(self.Country, self.Municipality, self.StreetName, self.BuildingNumber, self.PropertyRegistrationNumber, deliveryAddress);
        }
    }
}
