using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

namespace App.Transport;

/// <summary>
/// A serial port created by a factory the first time it is opened (and again after <see cref="Reconnect"/>), so the
/// device the factory looks for is found when the port is needed.
/// </summary>
internal sealed class SerialPortFactory : ISerialPort
{
    private readonly Func<SerialPort> factory;
    private readonly object sync = new();
    private SerialPort? port;

    public SerialPortFactory(Func<SerialPort> factory)
    {
        this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
    }

    public event EventHandler<ErrorReceivedEventArgs>? ErrorReceived;

    /// <summary>
    /// Empty before the first open and after Reconnect or Dispose.
    /// </summary>
    public string Name => port?.PortName ?? string.Empty;

    /// <summary>
    /// Reports InfiniteTimeout (-1) while no port exists.
    /// </summary>
    public int WriteTimeout => port?.WriteTimeout ?? SerialPort.InfiniteTimeout;

    public int ReadTimeout => port?.ReadTimeout ?? SerialPort.InfiniteTimeout;

    /// <summary>
    /// Completes synchronously. Cancellation is checked only before the lock, so a blocking Open
    /// cannot be cancelled. The factory runs only while no port exists, which means once per
    /// Reconnect or Dispose.
    /// </summary>
    public Task EnsureOpenAsync(CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        lock (sync)
        {
            if (port is null)
            {
                port = factory();
                // Subscribed once per created port, so reopening after Close never doubles the
                // events.
                port.ErrorReceived += OnErrorReceived;
            }

            // A port closed by Close is reopened on the same instance without calling the factory.
            if (!port.IsOpen)
            {
                port.Open();
            }
        }

        return Task.CompletedTask;
    }

    public void Write(byte[] data)
    {
        if (data is null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        // Throws InvalidOperationException unless EnsureOpenAsync has opened the port.
        OpenPort.Write(data, 0, data.Length);
    }

    public byte[] Read(int count)
    {
        var serialPort = OpenPort;
        var buffer = new byte[count];
        int read = 0;
        // SerialPort.Read may return fewer bytes than asked, so the loop keeps reading until count
        // bytes arrive or ReadTimeout throws. A count of 0 returns an empty array.
        while (read < count)
        {
            read += serialPort.Read(buffer, read, count - read);
        }

        return buffer;
    }

    /// <summary>
    /// Keeps the port instance, so its name and timeouts stay readable. Reconnect instead drops it,
    /// so the next open asks the factory for a new port.
    /// </summary>
    public void Close()
    {
        lock (sync)
        {
            port?.Close();
        }
    }

    public void Reconnect()
    {
        lock (sync)
        {
            Release();
        }
    }

    public void Dispose()
    {
        lock (sync)
        {
            Release();
        }
    }

    private SerialPort OpenPort => port is { IsOpen: true } open ? open : throw new InvalidOperationException("The serial port is not open.");

    private void Release()
    {
        if (port is null)
        {
            return;
        }

        // Unsubscribed before disposal so a released port's errors no longer reach this object's
        // handlers.
        port.ErrorReceived -= OnErrorReceived;
        port.Dispose();
        port = null;
    }

    private void OnErrorReceived(object sender, SerialErrorReceivedEventArgs e)
    {
        ErrorReceived?.Invoke(this, new ErrorReceivedEventArgs(e.EventType, e.EventType.ToString()));
    }
}
