/*
 * Presents a stream as 512-byte blocks and scans them for records. The constructor sets up an
 * address-range walk over the blocks, and each MoveNextAsync call advances that walk until an
 * entry parses as a record, then publishes the record and its block address.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Threading;
using App.Device;
using App.Transport;
using ChduLite.Initialization;
using WellaLio;
using WellaLio.Core.Services;
using WellaLio.Core.Data.Records;
using Messages;

namespace LicenseVerification
{
    sealed class BlockRecordEnumerator : IStorageEnumerator
    {
        readonly AddressRangeEnumerator enumerator;

        BlockAddress sectorIndex = default;

        public BlockRecordEnumerator(Stream stream)
        {
            ArgumentNullException.ThrowIfNull(stream, nameof(stream));

            var storage = new App.Printing.Storage.SwissbitVolume(512u, stream);
            // Index of the last whole 512-byte block: a 4096-byte stream holds 8 blocks, giving 7.
            var sectorCount = (uint)(stream.Length / 512L) - 1u;
            enumerator = new AddressRangeEnumerator(storage, (BlockAddress)sectorCount, default(BlockAddress));
        }

        public uint CurrentBlock => (uint)sectorIndex;

        public Record? Current { get; private set; }

        public void Reset()
        {
            sectorIndex = default;
            Current = null;
        }

        public Task<bool> MoveNextAsync(CancellationToken cancellationToken)
        {
            // Entries that do not parse are skipped. The loop stops at the first record found, and
            // false is returned once the range is exhausted.
            while (enumerator.MoveNext())
            {
                var current = enumerator.Current;

                ParsedRecord? record = RecordLookupExtensions.FindRecord(current.Entry);

                if (record != null)
                {
                    sectorIndex = current.Address;

                    Current = RecordExtensions.ToRecord(record.Value);
                    return Task.FromResult(true);
                }
            }

            return Task.FromResult(false);
        }
    }
}
