/*
 * Receipt request DTOs narrow the inherited Data to receipt types. Each level hides Data, casts on
 * read and stores through the base, so one value backs every view. ToRegisterReceiptRequest maps
 * to the domain request without validating.
 */
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptOut)]
public abstract class RegisterReceiptRequestDTO<TReceipt> : RegisterReceiptRequestDTO
    where TReceipt : ReceiptBaseDTO
{
    [JsonProperty(Required = Required.Always)]
    public new TReceipt Data
    {
        get => (TReceipt)base.Data;
        set => base.Data = value;
    }
}

[JsonObject(MemberSerialization = MemberSerialization.OptOut)]
public class RegisterReceiptRequestDTO : RegisterRequestDTO
{
    [JsonProperty(Required = Required.Always)]
    public new ReceiptBaseDTO Data
    {
        get => (ReceiptBaseDTO)base.Data;
        set => base.Data = value;
    }

    public RegisterReceiptRequest ToRegisterReceiptRequest()
    {
        // A null Data gives a null receipt instead of an exception.
        var receipt = Data?.ToReceiptBase();
        return new RegisterReceiptRequest(ExternalId, receipt);
    }
}

/// <summary>
/// Adds no rules of its own, so subclasses get the ExternalId rule from the base.
/// </summary>
public abstract class RegisterReceiptRequestDTOValidator<T> : RegisterRequestDTOValidator<T>
    where T : RegisterReceiptRequestDTO
{
    protected RegisterReceiptRequestDTOValidator()
    {
    }
}
