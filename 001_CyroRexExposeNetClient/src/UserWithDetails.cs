/*
 * Extends User with lists of sites and TCP connections that Json.NET fills from the JSON keys
 * "sites" and "tcp_connections".
 */
using System.Collections.Immutable;
using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Client;

public sealed class UserWithDetails : User
{
    /// <summary>
    /// Required.Always makes deserialization throw if a key is missing or null, so the empty
    /// defaults only hold for objects built in code.
    /// </summary>
    [JsonProperty("sites", Required = Required.Always)]
    public ImmutableList<UserSite> Sites { get; init; } = ImmutableList<UserSite>.Empty;

    [JsonProperty("tcp_connections", Required = Required.Always)]
    public ImmutableList<UserTcpConnection> TcpConnections { get; init; } = ImmutableList<UserTcpConnection>.Empty;
}
