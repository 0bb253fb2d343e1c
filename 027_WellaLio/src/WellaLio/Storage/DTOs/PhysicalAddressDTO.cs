/*
 * Stores a location's physical address as strings plus an optional numeric property registration
 * number. ToPhysicalAddress trims every string before building the address. Unlike
 * IdentityPhysicalAddressDTO, it holds a postal code directly and has no country.
 */
#nullable enable

using System;

namespace WellaLio.Storage.DTOs;

internal sealed class PhysicalAddressDTO
{
    public PhysicalAddressDTO()
    {
    }
    public PhysicalAddressDTO(PhysicalAddress model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        StreetName = model.StreetName;
        Municipality = model.Municipality;
        BuildingNumber = model.BuildingNumber;
        PostalCode = model.PostalCode;
        PropertyRegistrationNumber = model.PropertyRegistrationNumber;
    }

    public string StreetName { get; set; } = null!;
    public string Municipality { get; set; } = null!;
    public string BuildingNumber { get; set; } = null!;
    public string? PostalCode { get; set; }
    public long? PropertyRegistrationNumber { get; set; }

    public PhysicalAddress ToPhysicalAddress()
    {
        // Trim removes leading and trailing whitespace, so " 12 " becomes "12". A null street,
        // municipality or building number throws NullReferenceException here.
        var street = StreetName.Trim();
        var municipality = Municipality.Trim();
        var buildingNumber = BuildingNumber.Trim();
        var postalCode = PostalCode?.Trim();

        return (new PhysicalAddress(street, municipality, buildingNumber, postalCode, PropertyRegistrationNumber));
    }
}
