using System;
using System.Threading;
using System.Threading.Tasks;

namespace App.Transport;

/// <summary>
/// A serial port that is opened on demand: writing, reading a given number of bytes within the read timeout, and the
/// line errors it reports.
/// </summary>
internal interface ISerialPort : IDisposable
{
    /// <summary>The port name, or an empty string while the port has not been created.</summary>
    string Name { get; }

    /// <summary>In milliseconds.</summary>
    int WriteTimeout { get; }

    /// <summary>In milliseconds.</summary>
    int ReadTimeout { get; }

    event EventHandler<ErrorReceivedEventArgs> ErrorReceived;

    /// <summary>Opens the port unless it is open already.</summary>
    Task EnsureOpenAsync(CancellationToken cancellationToken);

    void Write(byte[] data);

    /// <summary>Reads exactly <paramref name="count"/> bytes; throws TimeoutException when they do not come in time.</summary>
    byte[] Read(int count);

    void Close();

    /// <summary>Closes the port and forgets it, so that the next opening finds the device again.</summary>
    void Reconnect();
}
