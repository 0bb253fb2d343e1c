/*
 * Exposes the storage device's operations as async methods over one ITransport. Each public method
 * builds a command object from its arguments and hands it, with the shared transport, to
 * ExecuteAsync, which returns that command's parsed ChduResult subtype. Read methods come in
 * pairs: the plain form passes throwOnError true to the command and the Try form passes false. The
 * transport is either created here as a serial port owned by the instance or supplied by the
 * caller, and Dispose releases it only when it is owned.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using CyroRex.GardaVio.Commands;
using CyroRex.SerialTransport;

namespace CyroRex.GardaVio {

    public sealed class Chdu : IDisposable {

        /// <summary>
        /// Serial speed used only when this class creates the serial transport itself; a transport
        /// passed in is not touched.
        /// </summary>
        public static readonly int BaudRate = 115200;

        private readonly ITransport transport;
        /// <summary>
        /// True when Dispose must also dispose the transport; the string-based constructors always
        /// set it.
        /// </summary>
        private readonly bool ownsTransport;

        public const uint BlockSize = 512;
        /// <summary>
        /// Device capacity in blocks; ChduStatus rejects a next-write offset above it and subtracts
        /// the offset from it to get FreeBlocks.
        /// </summary>
        public const uint TotalBlocksCount = 30000000;

        public Chdu(string portName, TimeSpan writeTimeout, TimeSpan readTimeout)
            : this (portName, writeTimeout, readTimeout, NullLoggerFactory.Instance) { }

        /// <summary>
        /// Builds a serial transport at BaudRate and takes ownership of it. A null loggerFactory
        /// throws ArgumentNullException from CreateSerialTransport before any port is created.
        /// </summary>
        public Chdu(string portName, TimeSpan writeTimeout, TimeSpan readTimeout, ILoggerFactory loggerFactory)
            : this (CreateSerialTransport(portName, writeTimeout, readTimeout, loggerFactory), true) { }

        /// <summary>
        /// Fails fast on a null transport so every later command has one to run on; ownsTransport
        /// decides whether Dispose releases it.
        /// </summary>
        public Chdu(ITransport transport, bool ownsTransport) {
            this.transport = transport ?? throw new ArgumentNullException(nameof (transport));
            this.ownsTransport = ownsTransport;
        }

        /// <summary>
        /// Hands out the same transport instance, seen as a connection; no second connection is
        /// made.
        /// </summary>
        public ITransportConnection TransportConnection => this.transport;

        public Task<ChduStatus> GetStatusAsync(CancellationToken cancellationToken) {
            var command = new GetStatusCommand();
            return this.ExecuteAsync(command, cancellationToken);
        }

        /// <summary>
        /// The reply is parsed into a ChduWriteResult, which also counts a read-only storage flag
        /// as an error.
        /// </summary>
        public Task<ChduWriteResult> WriteAsync(ChduBlockDataIndex dataIndex, ChduBlockData data, ChduWriteMode mode, CancellationToken cancellationToken) {
            var command = new WriteCommand(dataIndex, data, mode);
            
            return this.ExecuteAsync(command, cancellationToken);
        }

        public Task<ChduBlockInfo> ReadBlockInfoAsync(ChduAddress address, CancellationToken cancellationToken) {
            return ReadBlockInfoAsync(address, true, cancellationToken);
        }

        /// <summary>
        /// Same request as ReadBlockInfoAsync but with throwOnError false, leaving the caller to
        /// inspect HasError on the result.
        /// </summary>
        public Task<ChduBlockInfo> TryReadBlockInfoAsync(ChduAddress address, CancellationToken cancellationToken) {
            return ReadBlockInfoAsync(address, false, cancellationToken);
        }

        private Task<ChduBlockInfo> ReadBlockInfoAsync(ChduAddress address, bool throwOnError, CancellationToken cancellationToken) {
            var command = new ReadBlockInfoCommand(address, throwOnError);

            return this.ExecuteAsync(command, cancellationToken);
        }

        public Task<ChduBlock> ReadBlockAsync(ChduAddress address, CancellationToken cancellationToken) {
            return ReadBlockAsync(address, true, cancellationToken);
        }

        public Task<ChduBlock> TryReadBlockAsync(ChduAddress address, CancellationToken cancellationToken) {
            return ReadBlockAsync(address, false, cancellationToken);
        }

        /// <summary>
        /// Takes two round trips: first the block info to learn the stored data length, then the
        /// block itself with that length. The same throwOnError flag goes to both commands.
        /// </summary>
        private async Task<ChduBlock> ReadBlockAsync(ChduAddress address, bool throwOnError, CancellationToken cancellationToken) {
            ChduBlockInfo info = await this.ReadBlockInfoAsync(address, throwOnError, cancellationToken).ConfigureAwait(false);

            return await this.ReadBlockAsync(address, info.DataLength, throwOnError, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Single round trip for when the caller already knows the data length, for example from an
        /// earlier ReadBlockInfoAsync.
        /// </summary>
        public Task<ChduBlock> ReadBlockAsync(ChduAddress address, ChduBlockDataLength dataLength, CancellationToken cancellationToken) {
            return ReadBlockAsync(address, dataLength, true, cancellationToken);
        }
        
        public Task<ChduBlock> TryReadBlockAsync(ChduAddress address, ChduBlockDataLength dataLength, CancellationToken cancellationToken) {
            return ReadBlockAsync(address, dataLength, false, cancellationToken);
        }

        private Task<ChduBlock> ReadBlockAsync(ChduAddress address, ChduBlockDataLength dataLength, bool throwOnError, CancellationToken cancellationToken) {
            var command = new ReadBlockCommand(address, dataLength, throwOnError);

            return this.ExecuteAsync(command, cancellationToken);
        }

        /// <summary>
        /// Commands without a useful payload still go through ExecuteAsync; the typed result is
        /// returned as a plain Task.
        /// </summary>
        public Task SetPrinterFlowControlAsync(ChduPrinterFlowControlOptions options, CancellationToken cancellationToken) {
            var command = new SetPrinterFlowControlCommand(options);

            return this.ExecuteAsync(command, cancellationToken);
        }

        public Task<SerialNumberResult> GetSerialNumberAsync(CancellationToken cancellationToken) {
            var command = new GetSerialNumberCommand();

            return this.ExecuteAsync(command, cancellationToken);
        }

        public Task OpenDrawerAsync(ChduPrinterDrawerConnector connector, CancellationToken cancellationToken) {
            var command = new OpenDrawerCommand(connector);

            return this.ExecuteAsync(command, cancellationToken);
        }

        public Task SetPrinterBaudRateAsync(ChduPrinterBaudRate baudRate, ChduPrinterPort port, CancellationToken cancellationToken) {
            var command = new SetPrinterBaudRateCommand(baudRate, port);

            return this.ExecuteAsync(command, cancellationToken);
        }

        public Task SetPrinterRetransmitModeAsync(ChduPrinterRetransmitMode retransmitMode, CancellationToken cancellationToken) {
            var command = new SetPrinterRetransmitModeCommand(retransmitMode);

            return this.ExecuteAsync(command, cancellationToken);
        }

        public Task LockMemoryAsync(CancellationToken cancellationToken) {
            var command = new LockMemoryCommand();
            
            return this.ExecuteAsync(command, cancellationToken);
        }

        /// <summary>
        /// requestTimeout becomes the port's write timeout and responseTimeout its read timeout.
        /// </summary>
        private static ITransport CreateSerialTransport(string portName, TimeSpan requestTimeout, TimeSpan responseTimeout, [NotNull] ILoggerFactory loggerFactory) {
            if(loggerFactory == null)
                throw new ArgumentNullException(nameof (loggerFactory));

            var options = new SerialPortOptions {
                                                    BaudRate = BaudRate,
                                                    WriteTimeout = requestTimeout,
                                                    ReadTimeout = responseTimeout
                                                };

            return TransportFactory.CreateSerialTransport(portName, options, loggerFactory);
        }

        /// <summary>
        /// Single place where commands meet the transport; the constraint ties every command's
        /// result type to ChduResult.
        /// </summary>
        private Task<T> ExecuteAsync<T>(Command<T> command, CancellationToken cancellationToken) where  T : ChduResult {
            return command.ExecuteAsync(this.transport, cancellationToken);
        }

        #region IDisposable

        /// <summary>
        /// Makes Dispose idempotent: a second call skips the transport.
        /// </summary>
        private bool disposedValue = false;

        private void Dispose(bool disposing) {
            if(!this.disposedValue) {
                if(disposing) {
                    if(this.ownsTransport)
                        this.transport.Dispose();
                }

                this.disposedValue = true;
            }
        }
        
        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

}
