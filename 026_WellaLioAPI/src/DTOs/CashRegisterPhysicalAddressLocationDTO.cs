/*
 * Narrows the inherited Location to PhysicalAddressDTO for JSON binding; the value lives in the
 * base property, so ToCashRegisterLocation sees it.
 */
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class CashRegisterPhysicalAddressLocationDTO : CashRegisterLocationDTO
{
    [JsonProperty(Required = Required.Always)]
    public new PhysicalAddressDTO Location
    {
        get => (PhysicalAddressDTO)base.Location;
        set => base.Location = value;
    }
}
