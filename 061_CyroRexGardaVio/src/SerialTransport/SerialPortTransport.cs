using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace CyroRex.SerialTransport {

    /// <summary>
    /// A transport over a System.IO.Ports serial port. One exchange runs at a time: the request is
    /// written, then exactly the asked number of bytes is read within the read timeout.
    /// </summary>
    internal sealed class SerialPortTransport : ITransport {

        private readonly System.IO.Ports.SerialPort port;
        private readonly SemaphoreSlim exchangeLock = new SemaphoreSlim(1, 1);
        private readonly ILogger logger;
        private bool disposed;

        public SerialPortTransport(string portName, SerialPortOptions options, ILogger logger) {
            this.logger = logger;
            this.port = new System.IO.Ports.SerialPort(portName, options.BaudRate) {
                WriteTimeout = (int) options.WriteTimeout.TotalMilliseconds,
                ReadTimeout = (int) options.ReadTimeout.TotalMilliseconds
            };
        }

        public async Task<byte[]> WriteAndReadAsync(byte[] data, long readLength, CancellationToken cancellationToken) {
            if(data == null)
                throw new ArgumentNullException(nameof (data));
            // Capped at int.MaxValue because the response buffer and SerialPort.Read take int
            // lengths.
            if(readLength < 0 || readLength > int.MaxValue)
                throw new ArgumentOutOfRangeException(nameof (readLength));
            if(this.disposed)
                throw new ObjectDisposedException(nameof (SerialPortTransport));

            // Exchanges are serialized so one request's reply cannot be read by another caller.
            await this.exchangeLock.WaitAsync(cancellationToken).ConfigureAwait(false);
            try {
                // SerialPort reads and writes block, so the exchange runs on the thread pool.
                return await Task.Run(() => this.Exchange(data, (int) readLength, cancellationToken), cancellationToken).ConfigureAwait(false);
            }
            finally {
                this.exchangeLock.Release();
            }
        }

        private byte[] Exchange(byte[] data, int readLength, CancellationToken cancellationToken) {
            this.EnsureOpen();

            try {
                // Stale input is discarded first so the read sees only the reply to this request.
                this.port.DiscardInBuffer();
                this.port.Write(data, 0, data.Length);
            }
            catch(TimeoutException e) {
                // A timeout leaves the port open. I/O errors close it, and the next exchange
                // reopens it through EnsureOpen.
                throw new WriteTransportException(this.port.PortName, $"Write to port {this.port.PortName} timed out.", new WriteTimeoutException(this.port.WriteTimeout, this.port.PortName, e));
            }
            catch(Exception e) when (e is IOException || e is InvalidOperationException) {
                this.Close();
                throw new WriteTransportException(this.port.PortName, $"Write to port {this.port.PortName} failed.", e);
            }

            var response = new byte[readLength];
            int read = 0;
            while(read < readLength) {
                // Cancellation is checked only between reads. A read in progress can still wait up
                // to ReadTimeout.
                cancellationToken.ThrowIfCancellationRequested();
                try {
                    // Read may return fewer bytes than asked, so the loop continues until
                    // readLength bytes are in.
                    read += this.port.Read(response, read, readLength - read);
                }
                catch(TimeoutException e) {
                    // ReadTimeout applies to each Read call, so a slow reply that keeps trickling
                    // in can take longer overall.
                    throw new ReadTransportException(this.port.PortName, $"Read from port {this.port.PortName} timed out after {read} of {readLength} bytes.", new ReadTimeoutException(this.port.ReadTimeout, this.port.PortName, e));
                }
                catch(Exception e) when (e is IOException || e is InvalidOperationException) {
                    this.Close();
                    throw new ReadTransportException(this.port.PortName, $"Read from port {this.port.PortName} failed.", e);
                }
            }

            return response;
        }

        private void EnsureOpen() {
            if(this.port.IsOpen)
                return;

            try {
                this.port.Open();
                this.logger.LogDebug("Serial port {PortName} opened", this.port.PortName);
            }
            catch(UnauthorizedAccessException e) {
                // Opening a port held by another process throws UnauthorizedAccessException, which
                // is reported as a busy port.
                throw new BusyPortException(this.port.PortName, e);
            }
            catch(Exception e) when (e is IOException || e is ArgumentException || e is InvalidOperationException) {
                throw new TransportException(this.port.PortName, $"Port {this.port.PortName} could not be opened.", e);
            }
        }

        private void Close() {
            try {
                // Close failures are only logged, so the original write or read error is the one
                // thrown.
                this.port.Close();
            }
            catch(IOException e) {
                this.logger.LogDebug(e, "Serial port {PortName} could not be closed", this.port.PortName);
            }
        }

        public void Dispose() {
            // disposed is checked on entry to WriteAndReadAsync, so calls made after Dispose throw
            // ObjectDisposedException.
            if(this.disposed)
                return;

            this.disposed = true;
            this.port.Dispose();
            this.exchangeLock.Dispose();
        }

    }

}
