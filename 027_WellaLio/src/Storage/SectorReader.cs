/*
 * Reads fixed 512-byte sectors from a stream for the block reader base. Block reads validate the
 * parsed payload and header reads skip that check. Both run the synchronous seek and read on a
 * thread-pool task.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using BlockStorage;

using CashRegisterCache;

using ChduLite.Initialization;

using Messages;

using Microsoft.Extensions.Logging;

using Protocol;
using App.Transport;

namespace Storage
{
    internal sealed class SectorReader : BlockReader
    {
        private const uint SectorSize = 512;

        private readonly Stream _stream;

        public SectorReader(Stream stream, ILogger<SectorReader> logger)
            : base(logger)
        {
            _stream = stream ?? throw new ArgumentNullException(Strings.ax());
        }

        protected override Task<PayloadResponse> ReadBlockAsync(BlockIndex sector, CancellationToken cancellationToken)
        {
            return ReadSectorAsync(sector, true, cancellationToken);
        }

        protected override async Task<DataResponse> ReadHeaderAsync(BlockIndex sector, CancellationToken cancellationToken)
        {
            return await ReadSectorAsync(sector, false, cancellationToken).ConfigureAwait(false);
        }

        private Task<PayloadResponse> ReadSectorAsync(BlockIndex sector, bool validate, CancellationToken cancellationToken)
        {
            // The token is only passed to Task.Run, so cancellation stops a read that has not yet
            // started but not one that is already running.
            return Task.Run(() => ReadSector(sector, validate), cancellationToken);
        }

        private PayloadResponse ReadSector(BlockIndex sector, bool validate)
        {
            var stream = _stream;
            // Sector n starts at n times 512. For example, sector 3 starts at byte 1536 and needs
            // a stream of at least 2048 bytes.
            var offset = (uint)sector * SectorSize;

            if (stream.Length < offset + SectorSize)
                throw new EndOfStreamException(Strings.xX());

            var buffer = new byte[SectorSize];
            stream.Seek(offset, SeekOrigin.Begin);
            stream.Read(buffer, 0, (int)SectorSize);

            // A sector made only of zero bytes is treated as the end of the written data and
            // raised as EndOfStreamException.
            if (buffer.All(b => b == 0))
                throw new EndOfStreamException();

            var response = PayloadResponse.FromRawData(buffer);

            if (validate)
                response.ThrowOnError();

            return response;
        }
    }
}
