/*
 * Declares one asynchronous query that returns proxy tunnels as an immutable list.
 */
using System.Collections.Immutable;

namespace CyroRex.Expose.Net.ProxyUsages;

public interface IProxyService
{
    Task<IImmutableList<ProxyTunnelDto>> GetTunnelsAsync(CancellationToken cancellationToken = default);
}
