/*
 * Receipt registration request DTO that narrows Data to ReceiptBaseDTO and converts itself into a
 * RegisterReceiptRequest.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RegisterReceiptRequestDTO : RegisterRequestDTO
    {
        [JsonProperty(Required = Required.Always)]
        public new ReceiptBaseDTO Data { get => (ReceiptBaseDTO)base.Data; set => base.Data = value; }

        public RegisterReceiptRequest ToModel()
        {
            // Unlike the typed ToRequest methods, this calls no validator, and a null Data passes
            // through as null.
            var data = Data?.ToModel();
            return new RegisterReceiptRequest((ID)ExternalId, data);
        }
    }
}
