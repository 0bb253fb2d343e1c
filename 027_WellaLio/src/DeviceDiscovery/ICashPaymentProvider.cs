using System.Threading;
using System.Threading.Tasks;
using App.Serialization;

namespace DeviceDiscovery;

/// <summary>
/// Receives every bank transfer notification the QR payment service gets, matched to a session or not.
/// </summary>
internal interface ICashPaymentProvider
{
    Task SendAsync(TransactionEventArgs context, CancellationToken cancellationToken = default);
}
