/*
 * Error codes the service reports, each paired through EnumMember with a dotted string name of the
 * form category.name. The numbers fall into bands: system errors start at -100, authentication is
 * -200, authorization is -300, and proxy errors run from -900 to -912. JSON reads and writes of
 * this enum go through ExposeErrorJsonConverter instead of the default enum handling, so the
 * string names are presumably the wire form. When adding a member, keep both its number and its
 * string name unique, because either one could identify it.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace CyroRex.Expose.Net
{
    [JsonConverter(typeof(ExposeErrorJsonConverter))]
    public enum ExposeError
    {
        /// <summary>
        /// The general and request-level failures occupy -100 to -103.
        /// </summary>
        [EnumMember(Value = "system.general")]
        Unspecified = -100,
        [EnumMember(Value = "system.validation")]
        Validation = -101,
        [EnumMember(Value = "system.resourceConcurrency")]
        ResourceConcurrency = -102,
        [EnumMember(Value = "system.tooManyRequests")]
        TooManyRequests = -103,
        /// <summary>
        /// Authentication and authorization failures have separate bands of their own, -200 and
        /// -300.
        /// </summary>
        [EnumMember(Value = "system.unauthenticated")]
        Unauthenticated = -200,
        [EnumMember(Value = "system.unauthorized")]
        Unauthorized = -300,
        /// <summary>
        /// Proxy and tunnel failures start at -900, and -900 itself is the general proxy error.
        /// </summary>
        [EnumMember(Value = "proxy.general")]
        ProxyUnspecified = -900,
        [EnumMember(Value = "proxy.subdomain")]
        ProxySubdomain = -901,
        [EnumMember(Value = "proxy.subdomainNotFound")]
        ProxySubdomainNotFound = -902,
        [EnumMember(Value = "proxy.subdomainForbidden")]
        ProxySubdomainForbidden = -903,
        [EnumMember(Value = "proxy.subdomainNotValid")]
        ProxySubdomainNotValid = -904,
        [EnumMember(Value = "proxy.customSubdomainNotAllowed")]
        ProxyCustomSubdomainNotAllowed = -905,
        [EnumMember(Value = "proxy.subdomainInvalid")]
        ProxySubdomainInvalid = -906,
        [EnumMember(Value = "proxy.subdomainInUse")]
        ProxySubdomainInUse = -907,
        [EnumMember(Value = "proxy.tunnelNotFound")]
        ProxyTunnelNotFound = -908,
        [EnumMember(Value = "proxy.serverError")]
        ProxyServerError = -909,
        [EnumMember(Value = "proxy.endpointError")]
        ProxyEndpointError = -910,
        [EnumMember(Value = "proxy.endpointServiceError")]
        ProxyEndpointServiceError = -911,
        [EnumMember(Value = "proxy.terminated")]
        ProxyTerminated = -912,
    }
}
