using System;
using System.Threading;
using System.Threading.Tasks;
using App.Printing;

namespace Cryptography.Mac.Operations;

/// <summary>
/// An open connection to a POS printer: bytes are sent to the printer device, whose real-time status can be read,
/// and disposing the scope closes the device.
/// </summary>
internal sealed class ConnectionScope : IDisposable
{
    public ConnectionScope(PrinterStatusReader device)
    {
        Device = device ?? throw new ArgumentNullException(nameof(device));
    }

    public PrinterStatusReader Device { get; }

    public Task WriteAsync(byte[] data, CancellationToken cancellationToken) => Device.SendBytesAsync(data, cancellationToken);

    public void Dispose() => Device.Dispose();
}
