/*
 * Shared fields that describe the request a registration result refers to: a required GUID id,
 * date and sending count, plus an external id that must be present but may be null.
 */
using System;
using Newtonsoft.Json;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class RegisterResultRequestDTO
    {
        public RegisterResultRequestDTO()
        { }


        [JsonProperty("id", Required = Required.Always)]
        public Guid Id { get; set; }
        [JsonProperty("externalId", Required = Required.AllowNull)]
        public string ExternalId { get; set; }
        [JsonProperty("date", Required = Required.Always)]
        public DateTime Date { get; set; }
        /// <summary>
        /// Declared as uint, so the sending count read from JSON must fit that range.
        /// </summary>
        [JsonProperty("sendingCount", Required = Required.Always)]
        public uint SendingCount { get; set; }
        
    }
}
