/*
 * Stores a location registration request as its Guid id in string form, an optional external id,
 * and optional header and location data DTOs. ToLocationRegistrationRequest parses the id back,
 * rebuilds the header and data when present, and passes the external id through the Identifier
 * conversion.
 */
#nullable enable

using System;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs;

internal sealed class LocationRegistrationRequestDTO
{
    public LocationRegistrationRequestDTO()
    {
    }
    public LocationRegistrationRequestDTO(LocationRegistrationRequest model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        // Guid.ToString gives the default hyphenated format, which Guid.Parse in the reverse
        // method accepts.
        Id = model.Id.ToString();
        ExternalId = (string?)model.ExternalId;

        if (model.Header is not null)
        {
            Header = new LocationRegistrationRequestHeaderDTO(model.Header);
        }

        if (model.Data is not null)
        {
            LocationData = new LocationRegistrationRequestLocationDTO(model.Data);
        }
    }

    public string Id { get; set; } = null!;
    public string? ExternalId { get; set; }
    public LocationRegistrationRequestHeaderDTO? Header { get; set; }
    public LocationRegistrationRequestLocationDTO? LocationData { get; set; }

    public LocationRegistrationRequest ToLocationRegistrationRequest()
    {
        // Parse throws FormatException for text that is not a GUID and ArgumentNullException if Id
        // is null.
        var id = Guid.Parse(Id);
        var header = Header?.ToLocationRegistrationRequestHeader();
        var locData = LocationData?.ToLocationRegistrationRequestLocation();

        return (new LocationRegistrationRequest(id, (Identifier)ExternalId, header, locData));
    }
}
