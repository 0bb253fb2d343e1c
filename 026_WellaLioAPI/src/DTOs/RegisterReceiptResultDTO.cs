/*
 * Maps a receipt registration result between the domain model and JSON. The model constructor lets
 * the base copy the shared fields. It then wraps Request and Response in their own DTOs, but only
 * when they are present. ToRegisterReceiptResult walks the same parts in reverse.
 */
using System;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptOut)]
public sealed class RegisterReceiptResultDTO : RegisterResultDTO
{
    public RegisterReceiptResultDTO()
    {
    }

    public RegisterReceiptResultDTO(RegisterReceiptResult model)
        : base(model)
    {
        if (model is null)
        {
            throw new ArgumentNullException(nameof(model));
        }

        if (model.Request is not null)
        {
            Request = new RegisterReceiptResultRequestDTO(model.Request);
        }

        if (model.Response is not null)
        {
            Response = new RegisterReceiptResultResponseDTO(model.Response);
        }
    }

    /// <summary>
    /// Required.Always makes Newtonsoft reject JSON in which request is missing or null. Response,
    /// marked AllowNull, may be null but must be present.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public new RegisterReceiptResultRequestDTO Request
    {
        get => (RegisterReceiptResultRequestDTO)base.Request!;
        set => base.Request = value;
    }

    [JsonProperty(Required = Required.AllowNull)]
    public new RegisterReceiptResultResponseDTO? Response
    {
        get => (RegisterReceiptResultResponseDTO?)base.Response;
        set => base.Response = value;
    }

    public RegisterReceiptResult ToRegisterReceiptResult()
    {
        // Request is dereferenced directly, so it must be set. Response and Error map to null when
        // they are absent.
        var request = Request.ToRegisterReceiptResultRequest();
        var response = Response?.ToRegisterReceiptResultResponse();
        var error = Error?.ToGarleLiaError();
        return new RegisterReceiptResult(request, response, error, IsSuccessful);
    }
}
