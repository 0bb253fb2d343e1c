/*
 * Tunnel usage totals; each value is nullable, so a missing figure is distinct from zero.
 */
namespace CyroRex.Expose.Net.ProxyUsages;

public sealed record ProxyTunnelUsageDto
{
    public TimeSpan? UpstreamConnectionTime { get; init; }

    public long? UpstreamInByteCount { get; init; }

    public long? UpstreamOutByteCount { get; init; }
}
