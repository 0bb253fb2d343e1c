using System.Threading;
using System.Threading.Tasks;

namespace Cryptography.Mac.Operations;

/// <summary>
/// Opens a connection to the POS printer: ConnectAsync throws when the printer cannot be reached,
/// TryConnectAsync returns null instead.
/// </summary>
internal interface IPosPrinterConnector
{
    Task<ConnectionScope> ConnectAsync(CancellationToken cancellationToken);

    Task<ConnectionScope?> TryConnectAsync(CancellationToken cancellationToken);
}
