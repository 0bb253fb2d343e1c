/*
 * Carries a physical address between the domain model and JSON. One constructor copies a model
 * into the DTO and recurses into the delivery address, and ToModel builds the model back the same
 * way. Opt-in serialization means only members marked JsonProperty are read or written.
 */
using System;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;
[JsonObject(MemberSerialization.OptIn)]

public sealed class IdentityPhysicalAddressDTO
{
    public IdentityPhysicalAddressDTO()
    {
    }

    public IdentityPhysicalAddressDTO(IdentityPhysicalAddress address)
        : this()
    {
        if (address is null)
            throw new ArgumentNullException(nameof(address));

        Country = address.Country;
        StreetName = address.StreetName;
        Municipality = address.Municipality;
        BuildingNumber = address.BuildingNumber;
        PropertyRegistrationNumber = address.PropertyRegistrationNumber;
        // A null delivery address stays null rather than being wrapped, because the nested DTO
        // constructor needs a value.
        DeliveryAddress = address.DeliveryAddress == null ? null : new IdentityDeliveryAddressDTO(address.DeliveryAddress);
    }

    /// <summary>
    /// With Required.Always, Json.NET rejects input where Country, or StreetName below, is missing
    /// or null; the other members may be absent.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public string Country { get; set; }

    [JsonProperty(Required = Required.Always)]
    public string StreetName { get; set; }

    [JsonProperty]
    public string Municipality { get; set; }

    [JsonProperty]
    public string BuildingNumber { get; set; }

    [JsonProperty]
    public string PropertyRegistrationNumber { get; set; }

    [JsonProperty]
    public IdentityDeliveryAddressDTO DeliveryAddress { get; set; }

    public IdentityPhysicalAddress ToModel()
    {
        var deliveryAddress = DeliveryAddress?.ToModel();
        // The argument order differs from the property order: Municipality comes before
        // StreetName. Any change must follow the model's constructor signature.
        var result = new IdentityPhysicalAddress(Country, Municipality, StreetName, BuildingNumber, PropertyRegistrationNumber, deliveryAddress);
        return result;
    }
}
