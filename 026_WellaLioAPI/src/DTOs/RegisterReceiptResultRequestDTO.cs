/*
 * Wraps the request part of a registration result. Its receipt data is converted through
 * ReceiptRegistrationDataDTO in both directions, and it reuses the base fields Id, ExternalId,
 * Date and SendingCount.
 */
using System;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptOut)]
public sealed class RegisterReceiptResultRequestDTO : RegisterResultRequestDTO
{
    public RegisterReceiptResultRequestDTO()
    {
    }

    public RegisterReceiptResultRequestDTO(RegisterReceiptResultRequest model)
        : base(model)
    {
        if (model is null)
        {
            throw new ArgumentNullException(nameof(model));
        }

        Data = new ReceiptRegistrationDataDTO(model.Data);
    }

    /// <summary>
    /// This is an auto-property declared with new, so it has its own storage, and setting it leaves
    /// base.Data untouched.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public new ReceiptRegistrationDataDTO Data { get; set; }

    public RegisterReceiptResultRequest ToRegisterReceiptResultRequest()
    {
        var receipt = Data.ToReceiptRegistrationRequestReceipt();
        return new RegisterReceiptResultRequest(Id, ExternalId, Date, SendingCount, receipt);
    }
}
