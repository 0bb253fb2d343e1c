/*
 * Copies the address fields into an IdentityPhysicalAddress in constructor order. The delivery
 * address is converted through the identity extensions only when one is present, and null is
 * passed otherwise.
 */
namespace Utilities;

internal static class PhysicalAddressMapper
{
	internal static WellaLio.Core.Data.IdentityPhysicalAddress ToPhysicalAddress(this WellaLio.Factories.PhysicalAddressCType physicalAddress)
	{
		WellaLio.Identity.DeliveryAddressCType deliveryAddress = physicalAddress.DeliveryAddress;
		WellaLio.IdentityDeliveryAddress deliveryAddress2 = ((deliveryAddress != null) ? global::CollectionExtensions.IdentityExtensions.ToIdentityDeliveryAddress(deliveryAddress) : null);
		return new WellaLio.IdentityPhysicalAddress(physicalAddress.Country, physicalAddress.Municipality, physicalAddress.StreetName, physicalAddress.BuildingNumber, physicalAddress.PropertyRegistrationNumber, deliveryAddress2);
	}
}
