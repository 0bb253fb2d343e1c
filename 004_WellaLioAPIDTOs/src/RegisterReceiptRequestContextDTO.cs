/*
 * Wraps a receipt registration request together with optional print settings. The generic subclass
 * narrows Request to a typed receipt request while keeping the base property's storage.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    public class RegisterReceiptRequestContextDTO<TReceipt> : RegisterReceiptRequestContextDTO
        where TReceipt : ReceiptBaseDTO
    {
        [JsonProperty(Required = Required.Always)]
        public new RegisterReceiptRequestDTO<TReceipt> Request { get => (RegisterReceiptRequestDTO<TReceipt>)base.Request; set => base.Request = value; }
    }

    public class RegisterReceiptRequestContextDTO 
    {
        [JsonProperty]
        public RegisterReceiptPrintContextDTO Print { get; set; }

        /// <summary>
        /// Required.Always makes Newtonsoft reject JSON where Request is missing or null; Print has
        /// no such requirement.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public RegisterReceiptRequestDTO Request { get; set; }
    }
}
