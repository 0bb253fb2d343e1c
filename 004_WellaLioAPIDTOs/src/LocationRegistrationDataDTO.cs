/*
 * Builds a registration payload whose location takes one of several location DTO shapes, chosen
 * from a Location model's Type.
 */
using FluentValidation;
using WellaLio.API.Validators;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public sealed class LocationRegistrationDataDTO : RegistrationDataDTO
{
    /// <summary>
    /// The parameterless constructor lets Json.NET create the object before filling its properties.
    /// </summary>
    public LocationRegistrationDataDTO() {}

    public LocationRegistrationDataDTO(LocationRegistrationRequestLocation request) : base(request)
    {
        if (request == null)
            throw new ArgumentNullException(nameof(request));

        CreateDate = request.CreateDate;
        DIC = request.DIC;
        CashRegisterCode = request.CashRegisterCode;

        Location = FromModel(request.Location);
    }

    [JsonProperty(Required = Required.Always)] 
    public LocationDTO Location { get; set; }

    static LocationDTO FromModel(Location location)
    {
        if (location == null)
            throw new ArgumentNullException(nameof(location));

        // Each branch reads the value that matches Type, so a GPS location becomes a
        // GeoCoordinatesDTO; any other Type value throws ArgumentOutOfRangeException.
        return location.Type switch
        {
            LocationType.GPS => new GeoCoordinatesDTO(location.GetGeoCoordinates()!),
            LocationType.Address => new PhysicalAddressDTO(location.GetPhysicalAddress()!),
            LocationType.Other => new OtherLocationDTO(location.GetOther()!),
            _ => throw new ArgumentOutOfRangeException(nameof(location))
        };
    }
}
