/*
 * Extends the ProblemDetails error body with a string-keyed map of message arrays; the map is left
 * out of the JSON when null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class ValidationProblemDetails : ProblemDetails
    {
        /// <summary>
        /// Validation errors.
        /// </summary>
        [JsonProperty("errors", NullValueHandling = NullValueHandling.Ignore)]
        public IDictionary<string, string[]> Errors { get; set; }
    }
}
