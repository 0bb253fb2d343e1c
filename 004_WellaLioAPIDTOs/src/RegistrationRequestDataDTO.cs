/*
 * Abstract JSON base holding only a cash register code, which must be present and non-null.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
  [JsonObject(MemberSerialization.OptIn)]
  public abstract class RegistrationRequestDataDTO
  {
    #nullable disable
    [JsonProperty(Required = Required.Always)]
    public string CashRegisterCode { get; set; }
    #nullable restore

    protected RegistrationRequestDataDTO() { }
  }
}
