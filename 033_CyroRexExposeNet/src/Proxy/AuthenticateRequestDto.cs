/*
 * Holds an authenticate request: the shared URL, the requested subdomain names, the client agent
 * and an optional device id.
 */
using System.Collections.Immutable;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Proxy;

public sealed class AuthenticateRequestDto
{
    public required Uri SharedUrl { get; init; }

    public required List<SubdomainName> Subdomains { get; init; } = new();

    public ExposeClientAgent Agent { get; init; }

    public DeviceId? DeviceId { get; init; }
}
