/*
 * Common envelope for registration results. The request is required, while the success flag,
 * response and error must be present but may be null. Subclasses redeclare Request and Response
 * with concrete types that share storage with these base properties.
 */
using Newtonsoft.Json;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    internal abstract class RegisterResultDTO
    {
        public RegisterResultDTO()
        { }

        [JsonProperty("request", Required = Required.Always)]
        public RegisterResultRequestDTO Request { get; set; }
        [JsonProperty("isSuccessful", Required = Required.AllowNull)]
        public bool? IsSuccessful { get; set; }
        [JsonProperty("response", Required = Required.AllowNull)]
        public RegisterResultResponseDTO Response { get; set; }
        [JsonProperty("error", Required = Required.AllowNull)]
        public GarleLiaErrorDTO Error { get; set; }
    }
}
