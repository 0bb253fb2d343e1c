/*
 * Reasons an authentication attempt can fail, covering connection limits, bad tokens, running out
 * of free TCP ports, TCP port sharing rules, and unauthorized custom domains or subdomains.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CyroRex.Expose.Net.Client;

/// <summary>
/// StringEnumConverter with the EnumMember values makes Newtonsoft.Json write and read these as
/// snake_case strings, so InvalidAuthToken becomes invalid_auth_token.
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum AuthenticationFailureReason
{
    [EnumMember(Value = "max_connection_count")]
    MaxConnectionCount,

    [EnumMember(Value = "invalid_auth_token")]
    InvalidAuthToken,

    [EnumMember(Value = "no_free_tcp_port_available")]
    NoFreeTcpPortAvailable,

    [EnumMember(Value = "custom_domain_unauthorized")]
    CustomDomainUnauthorized,

    [EnumMember(Value = "custom_subdomain_unauthorized")]
    CustomSubdomainUnauthorized,

    [EnumMember(Value = "tcp_port_sharing_disabled")]
    TcpPortSharingDisabled,

    [EnumMember(Value = "tcp_port_sharing_unauthorized")]
    TcpPortSharingUnauthorized,
}
