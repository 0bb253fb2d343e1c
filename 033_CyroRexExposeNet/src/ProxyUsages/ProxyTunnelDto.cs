/*
 * Immutable record describing one proxy tunnel: its transport, connection, shared URL and
 * subdomain, client agent and device, user and organization, creation time and usage figures.
 */
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.ProxyUsages;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.ProxyUsages;

public sealed record ProxyTunnelDto
{
    public TunnelId Id { get; init; }

    public ExposeTransportType TransportType { get; init; }

    public string ConnectionId { get; init; }

    public Uri SharedUrl { get; init; }

    public SubdomainName SubdomainName { get; init; }

    public ExposeClientAgent ClientAgent { get; init; }


    public DeviceId? DeviceId { get; init; }


    public ProxyTunnelUserDto User { get; init; }

    public Guid OrganizationId { get; init; }


    public DateTime CreationTime { get; init; }


    /// <summary>
    /// Usage counters, each of which may be null.
    /// </summary>
    public ProxyTunnelUsageDto Usage { get; init; }
}
