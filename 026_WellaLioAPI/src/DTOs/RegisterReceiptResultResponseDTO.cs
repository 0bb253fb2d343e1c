/*
 * Wraps the response part of a registration result. Data is converted through
 * ReceiptRegistrationResultReceiptDataDTO in both directions, and ProcessDate comes from the base.
 */
using System;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptOut)]
public sealed class RegisterReceiptResultResponseDTO : RegisterResultResponseDTO
{
    public RegisterReceiptResultResponseDTO()
    {
    }

    public RegisterReceiptResultResponseDTO(RegisterReceiptResultResponse model)
        : base(model)
    {
        if (model is null)
        {
            throw new ArgumentNullException(nameof(model));
        }

        Data = new ReceiptRegistrationResultReceiptDataDTO(model.Data);
    }

    /// <summary>
    /// This is an auto-property declared with new, so it keeps its own value apart from any base
    /// Data. JSON must always supply it, and it must not be null.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public new ReceiptRegistrationResultReceiptDataDTO Data { get; set; }

    public RegisterReceiptResultResponse ToRegisterReceiptResultResponse()
    {
        var data = Data.ToReceiptRegistrationResultReceiptData();
        return new RegisterReceiptResultResponse(ProcessDate, data);
    }
}
