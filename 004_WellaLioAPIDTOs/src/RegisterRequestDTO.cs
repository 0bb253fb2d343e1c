/*
 * Base registration request DTO: an optional external identifier plus required registration data,
 * serialized opt-in through JsonProperty.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RegisterRequestDTO
    {
        [JsonProperty]
        public string ExternalId { get; set; }

        [JsonProperty(Required = Required.Always)]
        public RegistrationRequestDataDTO Data { get; set; }
    }
}
