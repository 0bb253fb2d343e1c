using Newtonsoft.Json;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    /// <summary>
    /// Represents context for printing non-fiscal text records.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class TextPrintContextDTO
    {
        /// <summary>
        /// Printout texts.
        /// </summary>
        [JsonProperty("text", Required = Required.Always)]
        public string Text { get; set; }

        /// <summary>
        /// Cash register code.
        /// </summary>
        [JsonProperty("cashRegisterCode", Required = Required.Default)]
        public string CashRegisterCode { get; set; }
    }
}
