/*
 * Abstract base for registration payloads that copies the create date, DIC and cash register code
 * from domain request data. All three properties are Required.Always, so JSON missing any of them
 * fails to deserialize.
 */
using Newtonsoft.Json;
using System;
namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public abstract class RegistrationDataDTO
{
    protected RegistrationDataDTO()
    {

    }

    protected RegistrationDataDTO(RegistrationRequestData data)
    {
        if (data == null) throw new ArgumentNullException(nameof(data));

        CreateDate = data.CreateDate;
        DIC = data.DIC;
        CashRegisterCode = data.CashRegisterCode;
    }

    [JsonProperty(Required = Required.Always)]
    public DateTimeOffset CreateDate { get; set; }

    /// <summary>
    /// For string properties, Required.Always also rejects an explicit JSON null, not just a
    /// missing property.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public string DIC { get; set; }

    [JsonProperty(Required = Required.Always)]
    public string CashRegisterCode { get; set; }
}
