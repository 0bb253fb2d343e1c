/*
 * Top-level body that pairs the print settings with the receipt request; both are required, so
 * serializing with either one null throws.
 */
using Newtonsoft.Json;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class RegisterReceiptRequestContextDTO
    {
        [JsonProperty("print", Required = Required.Always)]
        public RegisterReceiptPrintContextDTO Print { get; set; }

        [JsonProperty("request", Required = Required.Always)]
        public RegisterReceiptRequestDTO Request { get; set; }
    }
}
