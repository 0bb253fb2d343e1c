/*
 * Reads the error object that the fiscal server returns and turns it into a GarleLiaError. Only
 * the message is required; the numeric code may be absent.
 */
using Newtonsoft.Json;
using WellaLio;
using WellaLio.Core.Data;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    internal sealed class GarleLiaErrorDTO
    {
        public GarleLiaErrorDTO()
        {
        }

        /// <summary>
        /// Popisná správa chyby.
        /// </summary>
        [JsonProperty("message", Required = Required.Always)]
        public string Message { get; set; }

        /// <summary>
        /// Kód chyby.
        /// </summary>
        [JsonProperty("code")]
        public int? Code { get; set; }

        /// <summary>
        /// A missing code stays null, and the exception message then leaves out its code part.
        /// </summary>
        public GarleLiaError ToModel()
        {
            return new GarleLiaError(Message, Code);
        }
    }
}
