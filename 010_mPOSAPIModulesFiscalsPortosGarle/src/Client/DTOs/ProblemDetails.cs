/*
 * Carries an error body in the problem-details shape: each named field maps to a fixed JSON key,
 * and with opt-in serialization only the marked members take part. Null-valued fields are left out
 * when written. Any JSON keys that match none of them are kept in Extensions instead of being
 * dropped.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ProblemDetails
    {
        [JsonProperty("detail", NullValueHandling = NullValueHandling.Ignore)]
        public string Detail { get; set; }
        [JsonProperty("instance", NullValueHandling = NullValueHandling.Ignore)]
        public string Instance { get; set; }
        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public int? Status { get; set; }
        [JsonProperty("title", NullValueHandling = NullValueHandling.Ignore)]
        public string Title { get; set; }
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }
        [JsonProperty("traceId", NullValueHandling = NullValueHandling.Ignore)]
        public string TraceId { get; set; }
        [JsonProperty("code", NullValueHandling = NullValueHandling.Ignore)]
        public ApiErrorCodes Code { get; set; }

        /// <summary>
        /// On read this collects every key with no matching property, and on write those keys are
        /// emitted again beside the named fields.
        /// </summary>
        [JsonExtensionData()]
        public Dictionary<string, object> Extensions { get; set; }
    }
}
