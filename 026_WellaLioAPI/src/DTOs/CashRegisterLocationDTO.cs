/*
 * Holds an inherited register code and a location bound from JSON. ToCashRegisterLocation converts
 * the location to its model and pairs it with that code.
 */
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public class CashRegisterLocationDTO : RegistrationRequestDataDTO
{
    [JsonProperty(Required = Required.Always)]
    public LocationDTO Location { get; set; }

    public CashRegisterLocation ToCashRegisterLocation()
    {
        Location orpLocation = Location.ToLocation();

        return new CashRegisterLocation(CashRegisterCode, orpLocation);
    }
}
