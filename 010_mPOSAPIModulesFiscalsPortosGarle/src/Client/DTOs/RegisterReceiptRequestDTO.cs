/*
 * Wraps the receipt data and an optional external id. Data is typed as the abstract base, so the
 * fields written come from the concrete receipt subclass.
 */
using Newtonsoft.Json;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class RegisterReceiptRequestDTO
    {
        [JsonProperty("data", Required = Required.Always)]
        public ReceiptBaseDTO Data { get; set; }
        [JsonProperty("externalId")]
        public string ExternalId { get; set; }
    }
}
