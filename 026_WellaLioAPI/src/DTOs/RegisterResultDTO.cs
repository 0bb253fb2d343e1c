/*
 * Abstract JSON shape of a registration result. Opt-in serialization means only members marked
 * with JsonProperty are read or written. Request must appear in JSON, while IsSuccessful, Response
 * and Error may be null. Create and ToRegisterResult map between domain results and the receipt or
 * location subclasses by testing the runtime type. The protected model constructor sets only Error
 * and IsSuccessful, and leaves Request and Response unset here.
 */
using Newtonsoft.Json;
using System;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public abstract class RegisterResultDTO
{
    protected RegisterResultDTO()
    {

    }

    protected RegisterResultDTO(RegisterResult model)
    {
        if (model == null) throw new ArgumentNullException(nameof(model));
        // Error stays null when the model carries no error.
        if (model.Error != null) Error = new GarleLiaErrorDTO(model.Error);
        IsSuccessful = model.IsSuccessful;
    }

    [JsonProperty(Required = Required.Always)]
    public RegisterResultRequestDTO Request { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public bool? IsSuccessful { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public RegisterResultResponseDTO Response { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public GarleLiaErrorDTO Error { get; set; }

    public RegisterResult ToRegisterResult()
    {
        // Conversion back is delegated to the matching subclass. Any other subclass falls through
        // to InvalidOperationException.
        if (this is RegisterReceiptResultDTO receiptResult) return receiptResult.ToRegisterReceiptResult();
        if (this is RegisterLocationResultDTO locationResult) return locationResult.ToRegisterLocationResult();

        throw new InvalidOperationException();
    }

    public static RegisterResultDTO Create(RegisterResult result)
    {
        if (result is RegisterReceiptResult receiptResult) return new RegisterReceiptResultDTO(receiptResult);
        if (result is RegisterLocationResult locationResult) return new RegisterLocationResultDTO(locationResult);

        // A null result also fails both type tests and ends here, so it raises
        // ArgumentOutOfRangeException rather than ArgumentNullException.
        throw new ArgumentOutOfRangeException(nameof(result));
    }
}
