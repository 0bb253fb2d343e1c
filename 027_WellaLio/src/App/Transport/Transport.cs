/*
 * Moves bytes over a serial port through single-byte, block and write-then-read operations. The
 * extension methods turn byte and buffer operations into the handle's array-based ReadAsync and
 * WriteAsync. ResilientSerialTransport sends every public operation through one helper, which
 * opens the port on demand, writes and then reads. The helper turns each failure into a Failed
 * event and a transport exception. Create builds the transport around a factory that finds the
 * port among connected USB devices and applies the settings.
 */
using System.Threading.Tasks;
using System.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using App.Transport;
using ChduLite.Initialization;
using Microsoft.Extensions.Logging;
using CyroRex.SerialTransport;
using CollectionExtensions;
using LicenseVerification;
using ITransport = ChduLite.Initialization.SerialPortHandle;

namespace App.Transport
{
	/// <summary>
	/// Thin helpers that adapt single bytes and caller-owned buffers to the handle's array-based
	/// read and write calls.
	/// </summary>
	internal static class TransportExtensions
	{
        public static Task WriteByteAsync(this ITransport transport, byte b, CancellationToken cancellation = default)
        {
            if (transport == null)
                throw new ArgumentNullException(nameof(transport));

            return transport.WriteAsync(new byte[] { b }, cancellation);
        }

        public static async Task<byte> ReadByteAsync(this ITransport transport, CancellationToken cancellation = default)
        {
            if (transport == null)
                throw new ArgumentNullException(nameof(transport));

            // Asks for exactly one byte and returns element 0 of the array that comes back.
            return (await transport.ReadAsync(1L, cancellation).ConfigureAwait(false))[0];
        }

		public static async Task<int> ReadIntoAsync(this ITransport transport, byte[] buffer, int offset, int count, CancellationToken cancellation = default)
        {
            if (transport == null)
                throw new ArgumentNullException(nameof(transport));

            // The returned array's length is what the caller gets back, not count. For count 4 and
            // offset 2 the bytes land at indices 2 to 5, and CopyTo throws if the buffer is too
            // small past offset.
            byte[] responseBytes = await transport.ReadAsync((long)count, cancellation).ConfigureAwait(false);
            responseBytes.CopyTo(buffer, offset);
            return responseBytes.Length;
        }
	}
}

namespace CashRegisterCache
{
	internal partial class ResilientSerialTransport : DisposableBase, ITransport, ConnectionEventSource, IDisposable
	{
        private readonly ISerialPort _serialPort;
        private readonly ILogger _logger;
        private bool _disposed = false;

        public ResilientSerialTransport(ISerialPort serialPort, ILogger logger)
        {
            _serialPort = serialPort ?? throw new ArgumentNullException(nameof(serialPort));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));

            // The subscription is removed in Dispose. Until then, every port error is logged,
            // closes the port and raises a disconnect.
            _serialPort.ErrorReceived += _serialPort_ErrorReceived;
        }

        private void _serialPort_ErrorReceived(object sender, ErrorReceivedEventArgs e)
        {
            _logger.LogError(e.Exception, "{Name}: Error {ErrorType} ({ErrorCode}) - {Message} - {Exception}", _serialPort.Name, e.ErrorType, e.ErrorCode, e.Message, e.Exception?.ToString());
           
            _serialPort.Close();

            RaiseDisconnected();
        }

        public Task WriteAsync(byte[] data, CancellationToken cancellation)
        {
            return WriteReadAsync(data, null, cancellation);
        }

        public Task<byte[]> ReadAsync(long length, CancellationToken cancellation)
        {
            return WriteReadAsync(null, length, cancellation);
        }

        public Task<byte[]> SendAsync(byte[] data, CancellationToken cancellation)
        {
            // Passes no read length, so the task completes with null, just as WriteAsync does.
            return WriteReadAsync(data, null, cancellation);
        }

        public Task<byte[]> ExchangeAsync(byte[] data, long readLength, CancellationToken cancellation)
        {
            return WriteReadAsync(data, readLength, cancellation);
        }

        private async Task<byte[]> WriteReadAsync(byte[] writeData, long? readLength, CancellationToken ct)
        {
            // The length is later cast to int for the port's Read, so values below zero or above
            // int.MaxValue are rejected before anything is opened or written.
            if (readLength.HasValue && (readLength.Value < 0 || readLength.Value > int.MaxValue))
                throw new ArgumentOutOfRangeException(nameof(readLength));

            try
            {
                ct.ThrowIfCancellationRequested();
                // Every call opens the port if needed and then calls RaiseConnected, so the
                // connected notification is raised on each successful operation, not only on the
                // first open.
                await _serialPort.EnsureOpenAsync(ct).ConfigureAwait(false);
                RaiseConnected();
            }
            catch (Exception e)
            {
                RaiseFailed(e);
                throw;
            }

            if (writeData != null)
            {
                try
                {
                    ct.ThrowIfCancellationRequested();
                    _serialPort.Write(writeData);
                }
                catch (CyroRex.SerialTransport.TransportException e)
                {
                    RaiseFailed(e);
                    throw;
                }
                catch (OperationCanceledException e)
                {
                    RaiseFailed(e);
                    throw new CyroRex.SerialTransport.WriteTransportException(_serialPort.Name, $"{nameof(ResilientSerialTransport)}.WriteDataAsync.{_serialPort.Name} is canceled!", e);
                }
                catch (TimeoutException e)
                {
                    RaiseFailed(e);
                    throw new CyroRex.SerialTransport.WriteTimeoutException(_serialPort.WriteTimeout, _serialPort.Name, e);
                }
                catch (Exception e)
                {
                    RaiseFailed(e);
                    throw new CyroRex.SerialTransport.WriteTransportException(_serialPort.Name, $"{nameof(ResilientSerialTransport)}.WriteDataAsync.{_serialPort.Name} failed!", e);
                }
            }

            if (readLength.HasValue)
            {
                try
                {
                    ct.ThrowIfCancellationRequested();
                    // Reading starts only after any write has finished, which gives ExchangeAsync
                    // its request-then-reply order.
                    return _serialPort.Read((int)readLength.Value);
                }
                catch (CyroRex.SerialTransport.TransportException e)
                {
                    RaiseFailed(e);
                    throw;
                }
                catch (OperationCanceledException e)
                {
                    RaiseFailed(e);
                    throw new CyroRex.SerialTransport.ReadTransportException(_serialPort.Name, $"{nameof(ResilientSerialTransport)}.ReadDataAsync.{_serialPort.Name} is canceled!", e);
                }
                catch (TimeoutException e)
                {
                    RaiseFailed(e);
                    throw new CyroRex.SerialTransport.ReadTimeoutException(_serialPort.ReadTimeout, _serialPort.Name, e);
                }
                catch (Exception e)
                {
                    RaiseFailed(e);
                    throw new CyroRex.SerialTransport.ReadTransportException(_serialPort.Name, $"{nameof(ResilientSerialTransport)}.ReadDataAsync.{_serialPort.Name} failed!", e);
                }
            }

            // Reached when readLength is null, so operations that only write complete with null.
            return null;
        }

        public void Reconnect()
        {
            _serialPort.Reconnect();
        }

		/// <summary>
		/// Unlike the ErrorReceived handler, this path raises Failed rather than Disconnected after
		/// closing the port.
		/// </summary>
		public void OnFailure(Exception e)
		{
			_logger.LogError(e, "{Name}: {Exception}", _serialPort.Name, e.ToString());
            
            _serialPort.Close();

			RaiseFailed(e);
		}

        protected override void Dispose(bool disposing)
        {
            // The base class is disposed before the flag check, so repeated calls still reach
            // base.Dispose. The port is unsubscribed and released only once.
            base.Dispose(disposing);

            if (_disposed)
                return;

            if (disposing)
            {
                _serialPort.ErrorReceived -= _serialPort_ErrorReceived;
                _serialPort.Dispose();
            }

            _disposed = true;
        }

        public static ITransport Create(DeviceSelector escPosSerialPort, SerialPortSettings configuration, ILoggerFactory loggerFactory)
        {
            // The lambda hands the building of the System.IO.Ports port to SerialPortFactory,
            // which decides when to call CreateSerialPort.
            var device = new SerialPortFactory(() => CreateSerialPort(escPosSerialPort, configuration));

            var logger = loggerFactory.CreateLogger<ResilientSerialTransport>();
            return new ResilientSerialTransport(device, logger);
        }

        private static System.IO.Ports.SerialPort CreateSerialPort(DeviceSelector escPosSerialPort, SerialPortSettings configuration)
        {
            CyroRex.SerialPort.ISerialPortDeviceScanner deviceScanner = CyroRex.SerialPort.SerialPortDeviceScanner.Default;

            string portName;
            try
            {
                List<UsbDeviceInfo> devices = deviceScanner.GetConnectedDevices().Select(each => new UsbDeviceInfo(each)).ToList();
                portName = escPosSerialPort.FindDevice(devices).PortName;
            }
            catch (Exception ex) when (ex is NotSupportedException || ex is NotImplementedException)
            {
                // When the scanner throws NotSupportedException or NotImplementedException, an
                // explicitly configured port name is used. If there is none, the selector is asked
                // to choose from an empty list.
                portName = escPosSerialPort.PortName ?? escPosSerialPort.FindDevice(Array.Empty<UsbDeviceInfo>()).PortName;
            }

            // Timeouts are truncated to whole milliseconds, so the 2000 ms defaults become 2000.
            return new System.IO.Ports.SerialPort(portName, configuration.BaudRate, configuration.Parity, configuration.DataBits, configuration.StopBits)
            {
                WriteTimeout = (int)configuration.WriteTimeout.TotalMilliseconds,
                ReadTimeout = (int)configuration.ReadTimeout.TotalMilliseconds
            };
        }
	}
}
