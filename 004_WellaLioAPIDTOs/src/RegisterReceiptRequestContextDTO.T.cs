/*
 * Narrows a context's Request to a specific request DTO type by hiding the base property while
 * sharing its storage.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RegisterReceiptRequestContextDTO<TRequest, TReceipt> : RegisterReceiptRequestContextDTO<TReceipt>
        where TRequest : RegisterReceiptRequestDTO<TReceipt>
        where TReceipt : ReceiptBaseDTO
    {
        [JsonProperty(Required = Required.Always)]
        public new TRequest Request { get => (TRequest)base.Request; set => base.Request = value; }
    }
}
