/*
 * Narrows Request again to the concrete type TRequest by forwarding to the base property; the
 * getter's cast throws if a different request type is stored.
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
        public new TRequest Request
        {
            get => (TRequest)base.Request;
            set => base.Request = value;
        }
    }
}
