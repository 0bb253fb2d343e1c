/*
 * Copies an IdentityPhysicalAddress into settable strings plus an optional nested delivery address
 * DTO, and ToIdentityPhysicalAddress reverses it. IdentityDTO and IdentityOrganizationUnitDTO nest
 * it. Strings pass back unchanged, without the trimming that PhysicalAddressDTO applies.
 */
#nullable enable

using System;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs;

internal sealed class IdentityPhysicalAddressDTO
{
    public IdentityPhysicalAddressDTO()
    {
    }
    public IdentityPhysicalAddressDTO(IdentityPhysicalAddress model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        BuildingNumber = model.BuildingNumber;
        Country = model.Country;

        // A delivery address DTO is made only when the model carries one.
        if (model.DeliveryAddress is not null)
        {
            this.DeliveryAddress = new IdentityDeliveryAddressDTO(model.DeliveryAddress);
        }

        Municipality = model.Municipality;
        PropertyRegistrationNumber = model.PropertyRegistrationNumber;
        StreetName = model.StreetName;
    }

    public string BuildingNumber { get; set; } = null!;
    public string Country { get; set; } = null!;
    public IdentityDeliveryAddressDTO? DeliveryAddress { get; set; }
    public string Municipality { get; set; } = null!;
    public string? PropertyRegistrationNumber { get; set; }
    public string StreetName { get; set; } = null!;

    public IdentityPhysicalAddress ToIdentityPhysicalAddress()
    {
        var deliveryAddress = this.DeliveryAddress?.ToIdentityDeliveryAddress();

        // Arguments go by position: country, municipality, street, building number, property
        // registration number, delivery address. Swapping two strings would compile but mix up the
        // fields.
        return (new IdentityPhysicalAddress(Country, Municipality, StreetName, BuildingNumber, PropertyRegistrationNumber, deliveryAddress));
    }
}
