using System.Threading;
using System.Threading.Tasks;

namespace DeviceDiscovery;

/// <summary>
/// Asks the device for the id of the printer attached to it; null when it gives none.
/// </summary>
internal interface IPrinterIdResolver
{
    Task<uint?> A(CancellationToken cancellationToken);
}
