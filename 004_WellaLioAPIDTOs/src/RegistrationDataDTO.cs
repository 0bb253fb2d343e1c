/*
 * Abstract JSON base for registration request data, copying creation date, DIC and cash register
 * code from a RegistrationRequestData model; incoming JSON must include all three.
 */
using Newtonsoft.Json;
using System;

namespace WellaLio.API.DTOs
{
  [JsonObject(MemberSerialization.OptIn)]
  public abstract class RegistrationDataDTO
  {
    protected RegistrationDataDTO() { }

    protected RegistrationDataDTO(RegistrationRequestData data)
    {
      if (data is null)
      {
        throw new ArgumentNullException(nameof(data));
      }

      this.CreateDate = data.CreateDate;
      // DIC and CashRegisterCode come from non-string model types, so each needs an explicit
      // conversion.
      this.DIC = (string)data.DIC;
      this.CashRegisterCode = (string)data.CashRegisterCode;
    }
    #nullable disable

    [JsonProperty(Required = Required.Always)]
    public DateTimeOffset CreateDate { get; set; }

    [JsonProperty(Required = Required.Always)]
    public string DIC { get; set; }

    [JsonProperty(Required = Required.Always)]
    public string CashRegisterCode { get; set; }
    #nullable restore
  }
}
