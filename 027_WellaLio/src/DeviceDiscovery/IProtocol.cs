using System.Threading;
using System.Threading.Tasks;

namespace DeviceDiscovery;

/// <summary>
/// The fiscal connection whose reachability decides between the online and the offline printer.
/// </summary>
internal interface IProtocol
{
    Task<bool> PingAsync(CancellationToken cancellationToken);
}
