using System.Threading;
using System.Threading.Tasks;
using WellaLio;

namespace DeviceDiscovery;

/// <summary>
/// Prints the notice that a QR payment was not delivered.
/// </summary>
internal interface INonDeliveryNotifier
{
    Task PrintNoticeAsync(QrPayment payment, CancellationToken cancellationToken);
}
