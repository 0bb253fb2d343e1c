/*
 * Usage update carrying an upstream connection time; Inverse returns the same update with the time
 * negated, e.g. 2 s becomes -2 s.
 */
namespace CyroRex.Expose.Net.ProxyUsages;


public sealed record ProxyUpstreamConnectionTransportUpdate(TimeSpan ConnectionTime) : ProxyUsageUpdate
{
    public override ProxyUsageUpdate Inverse() => new ProxyUpstreamConnectionTransportUpdate(-ConnectionTime);
}
