/*
 * Shared base for the response parts of registration results, holding the required process date.
 */
using System;
using Newtonsoft.Json;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class RegisterResultResponseDTO
    {
        public RegisterResultResponseDTO()
        { }


        [JsonProperty("processDate", Required = Required.Always)]
        public DateTime ProcessDate { get; set; }
    }
}
