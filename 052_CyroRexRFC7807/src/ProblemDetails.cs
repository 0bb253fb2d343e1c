using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CyroRex.RFC7807
{
    /// <summary>
    /// An RFC 7807 problem details body. Members the type does not declare are kept in Extensions.
    /// </summary>
    public class ProblemDetails : IProblemDetails
    {
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }

        [JsonProperty("title", NullValueHandling = NullValueHandling.Ignore)]
        public string Title { get; set; }

        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public int? Status { get; set; }

        [JsonProperty("detail", NullValueHandling = NullValueHandling.Ignore)]
        public string Detail { get; set; }

        [JsonProperty("instance", NullValueHandling = NullValueHandling.Ignore)]
        public string Instance { get; set; }

        [JsonExtensionData]
        public IDictionary<string, object> Extensions { get; } = new Dictionary<string, object>(StringComparer.Ordinal);
    }

    /// <summary>
    /// A problem details body that lists the failed validations by member.
    /// </summary>
    public class ValidationProblemDetails : ProblemDetails, IValidationProblemDetails
    {
        [JsonProperty("errors")]
        public IDictionary<string, string[]> Errors { get; } = new Dictionary<string, string[]>(StringComparer.Ordinal);
    }
}
