/*
 * Narrows the context's Request to a request of receipt type TReceipt, kept in the untyped base
 * property so both views share one value.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    public class RegisterReceiptRequestContextDTO<TReceipt> : RegisterReceiptRequestContextDTO
        where TReceipt : ReceiptBaseDTO
    {
        [JsonProperty(Required = Required.Always)]
        public new RegisterReceiptRequestDTO<TReceipt> Request
        {
            get => (RegisterReceiptRequestDTO<TReceipt>)base.Request;
            set => base.Request = value;
        }
    }
}
