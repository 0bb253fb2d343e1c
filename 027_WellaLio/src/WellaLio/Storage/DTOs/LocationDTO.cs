/*
 * Stores a Location as one of three optional members, chosen by the location type: GPS
 * coordinates, a physical address, or free-text other location. ToLocation accepts exactly one of
 * them set and rebuilds the matching Location. It throws when none or more than one is present.
 */
#nullable enable

using System;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs;

internal sealed class LocationDTO
{
    public LocationDTO()
    {
    }
    public LocationDTO(Location model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        // Only the member for model.Type is filled, and Value is cast to the type that case
        // expects. A type outside the three cases is rejected with ArgumentException.
        switch (model.Type)
        {
            case LocationType.Address:
                Address = new PhysicalAddressDTO((PhysicalAddress)model.Value);
                break;

            case LocationType.GPS:
                GPS = new GeoCoordinatesDTO((GeoCoordinates)model.Value);
                break;

            case LocationType.Other:
                // The other-location value is cast to CashRegisterOtherLocation and then to string
                // for storage.
                Other = (string)(CashRegisterOtherLocation)model.Value;
                break;

            default:
                throw (new ArgumentException($"Unknown location type '{model.Type}'.", nameof(model)));
        }
    }

    public GeoCoordinatesDTO? GPS { get; set; }
    public PhysicalAddressDTO? Address { get; set; }
    public string? Other { get; set; }

    public Location ToLocation()
    {
        // The case where all three are null, as for a stored object with no location, is reported
        // apart from the ambiguous case.
        if (GPS is null && Address is null && Other is null)
        {
            throw (new InvalidOperationException("No location data to deserialize."));
        }

        Location res;

        if (GPS is not null && Address is null && Other is null)
        {
            res = new Location(GPS.ToGeoCoordinates());
        }
        else if (Address is not null && GPS is null && Other is null)
        {
            res = new Location(Address.ToPhysicalAddress());
        }
        else if (Other is not null && GPS is null && Address is null)
        {
            res = new Location((CashRegisterOtherLocation)Other);
        }
        else
        {
            // Reached when two or three members are set, for example GPS and Address both present.
            throw (new InvalidOperationException("Unable to determine cash register location."));
        }

        return (res);
    }
}
