/*
 * Abstract request DTO that types Data as one receipt DTO subtype, storing it through the base
 * Data property.
 */
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class RegisterReceiptRequestDTO<TReceipt> : RegisterReceiptRequestDTO
        where TReceipt : ReceiptBaseDTO
    {
        [JsonProperty(Required = Required.Always)]
        public new TReceipt Data { get => (TReceipt)base.Data; set => base.Data = value; }
    }
}
