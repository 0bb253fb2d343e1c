/*
 * Narrows the inherited Location to OtherLocationDTO; the getter casts the base value, so a base
 * value of another type throws InvalidCastException.
 */
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class CashRegisterOtherLocationDTO : CashRegisterLocationDTO
{
    [JsonProperty(Required = Required.Always)]
    public new OtherLocationDTO Location
    {
        get => (OtherLocationDTO)base.Location;
        set => base.Location = value;
    }
}
