/*
 * Narrows the inherited Location to GeoCoordinatesDTO for JSON binding, storing the value in the
 * base property so base conversion still sees it.
 */
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class CashRegisterGpsLocationDTO : CashRegisterLocationDTO
{
    [JsonProperty(Required = Required.Always)]
    public new GeoCoordinatesDTO Location
    {
        get => (GeoCoordinatesDTO)base.Location;
        set => base.Location = value;
    }
}
