/*
 * Three context DTOs, layered by generic parameters, share a single stored Request. The base class
 * holds it, and each derived class hides it with a narrower type. The hiding getter casts the
 * stored value, and its setter writes back to the base. Print travels alongside Request.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptOut)]
public class RegisterReceiptRequestContextDTO<TRequest, TReceipt>
    : RegisterReceiptRequestContextDTO<TReceipt>
    where TRequest : RegisterReceiptRequestDTO<TReceipt>
    where TReceipt : ReceiptBaseDTO
{
    [JsonProperty(Required = Required.Always)]
    public new TRequest Request
    {
        // The cast throws InvalidCastException if the stored request is of another type, for
        // example one assigned through the base property.
        get => (TRequest)base.Request;
        set => base.Request = value;
    }
}

public class RegisterReceiptRequestContextDTO<TReceipt>
    : RegisterReceiptRequestContextDTO
    where TReceipt : ReceiptBaseDTO
{
    [JsonProperty(Required = Required.Always)]
    public new RegisterReceiptRequestDTO<TReceipt> Request
    {
        get => (RegisterReceiptRequestDTO<TReceipt>)base.Request;
        set => base.Request = value;
    }
}

public class RegisterReceiptRequestContextDTO
{
    [JsonProperty]
    public RegisterReceiptPrintContextDTO? Print { get; set; }

    [JsonProperty(Required = Required.Always)]
    public RegisterReceiptRequestDTO Request { get; set; } = null!;
}
