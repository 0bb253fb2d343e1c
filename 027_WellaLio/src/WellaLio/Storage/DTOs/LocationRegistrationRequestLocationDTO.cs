/*
 * Holds a location registration's create date, DIC and cash register code as strings, plus an
 * optional LocationDTO. The rebuild converts the strings back and rebuilds the location only when
 * one is present.
 */
#nullable enable

using System;

namespace WellaLio.Storage.DTOs;

internal sealed class LocationRegistrationRequestLocationDTO
{
    public LocationRegistrationRequestLocationDTO()
    {
    }
    public LocationRegistrationRequestLocationDTO(LocationRegistrationRequestLocation model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        CreateDate = model.CreateDate;
        DIC = (string)model.DIC;
        CashRegisterCode = (string)model.CashRegisterCode;

        // Without a location the DTO keeps null, and ToLocationRegistrationRequestLocation passes
        // null on.
        if (model.Location is not null)
        {
            Location = new LocationDTO(model.Location);
        }
    }

    public DateTimeOffset CreateDate { get; set; }
    public string DIC { get; set; } = null!;
    public string CashRegisterCode { get; set; } = null!;
    public LocationDTO? Location { get; set; }

    public LocationRegistrationRequestLocation ToLocationRegistrationRequestLocation()
    {
        var loc = Location?.ToLocation();

        // DIC converts to DistinguishedNameParts, as in IdentityDTO.
        return (new LocationRegistrationRequestLocation(CreateDate, (DistinguishedNameParts)DIC, (ORPCode)CashRegisterCode, loc));
    }
}
