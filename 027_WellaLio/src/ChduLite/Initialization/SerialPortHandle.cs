using System;
using System.Threading;
using System.Threading.Tasks;
using App.Transport;

namespace ChduLite.Initialization;

/// <summary>
/// An open serial link to a device: its connection state and last error, writing, reading and a
/// write followed by a read.
/// </summary>
internal interface SerialPortHandle : CyroRex.SerialTransport.ITransport
{
    ConnectionStatus State { get; }

    Exception? LastError { get; }

    void Open();

    void Fault(Exception error);

    Task WriteAsync(byte[] data, CancellationToken cancellationToken);

    Task<byte[]> ReadAsync(long length, CancellationToken cancellationToken);

    Task<byte[]> ExchangeAsync(byte[] data, long length, CancellationToken cancellationToken);

    /// <summary>The GardaVio (CHDU-SK) commands write and read through this exchange.</summary>
    Task<byte[]> CyroRex.SerialTransport.ITransport.WriteAndReadAsync(byte[] data, long readLength, CancellationToken cancellationToken) => ExchangeAsync(data, readLength, cancellationToken);
}
