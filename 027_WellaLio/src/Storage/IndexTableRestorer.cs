using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BlockStorage;
using CollectionExtensions;
using Commands;
using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Data;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Helpers;
using WellaLio.Storage.Indexing.Restoration;
using WellaLio.Storage.Indexing.Services;

namespace Storage
{
    /// <summary>
    /// Base for restorers that rebuild the index table from entries read out of protected memory.
    /// Pick a concrete one through Create by restoration mode.
    /// </summary>
    internal abstract class IndexTableRestorer : IndexTableRestorerBase
    {
        protected IndexTableRestorer(IndexTableStorageService indexTable, MemoryBlockReader memory, BlockSource serializer, BlockUsage context)
            : base(indexTable, context)
        {
            this.Memory = memory ?? throw new ArgumentNullException(nameof(memory));
            this.Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }

        protected MemoryBlockReader Memory { get; }

        protected BlockSource Serializer { get; }

        /// <exception cref="ArgumentOutOfRangeException"/>
        public static IndexTableRestorer Create(IndexTableStorageService indexTable, MemoryBlockReader memory, BlockSource serializer, IndexTableRestorationMode mode, BlockUsage context)
        {
            switch (mode)
            {
                case IndexTableRestorationMode.Full:
                    return new FullIndexTableRestorer(indexTable, memory, serializer, context);

                case IndexTableRestorationMode.BackwardsPartial:
                    return new BackwardsPartialIndexTableRestorer(indexTable, memory, serializer, context);

                default:
                    throw new ArgumentOutOfRangeException(nameof(mode));
            }
        }

        /// <summary>
        /// Reads the entry starting at the given block address and maps it to its index entry, as the
        /// device made it when it wrote the record. Prints, external communication and unreadable
        /// blocks keep only their place, as unknown entries.
        /// </summary>
        protected async Task<StorageEntry> ReadEntryAsync(uint address, CancellationToken cancellationToken)
        {
            LoadResult result = await ((CertificateMemory)this.Memory).ReadEntryAsync(address, cancellationToken).ConfigureAwait(false);
            StorageEntry entry = result.IsValid && result.IsStructured && result.GetHeader().EntryType is >= EntryType2.ReceiptRegistrationRequest and <= EntryType2.Backup
                ? EntryHelper.Create(BlockRecordEnumerator.ConvertFromTransportRecord(result, this.Serializer))
                : new UnknownEntry();
            entry.Address = result.Address;
            entry.BlocksCount = result.BlocksCount;
            return entry;
        }

        /// <summary>
        /// Same as ReadEntryAsync for the entry that holds the given block; null when there is none.
        /// </summary>
        protected async Task<StorageEntry> ReadEntryOrNullAsync(uint address, CancellationToken cancellationToken)
        {
            BlockCursor cursor = await this.Memory.FindStructuredAsync(address, cancellationToken).ConfigureAwait(false);
            return cursor != null ? await this.ReadEntryAsync(cursor.Address, cancellationToken).ConfigureAwait(false) : null;
        }
    }

    /// <summary>
    /// Rebuilds the whole index by walking every stored entry from the end of the index table to
    /// the last used block.
    /// </summary>
    internal sealed class FullIndexTableRestorer : IndexTableRestorer
    {
        public FullIndexTableRestorer(IndexTableStorageService indexTable, MemoryBlockReader memory, BlockSource serializer, BlockUsage context)
            : base(indexTable, memory, serializer, context)
        {
        }

        public override async Task<IndexTableRestoreResult> RestoreAsync(IProgress<IIndexTableRestorationStatus> progress, CancellationToken cancellationToken)
        {
            // Entries start right after the index table, so its block count is the first entry
            // address. When the count is unknown, scanning starts at block zero.
            uint address = this.Context.IndexTableBlocksCount.GetValueOrDefault();
            uint usedBlocksCount = this.Context.MemoryUsedBlocksCount;

            BlockCollection entries = new BlockCollection();
            // Each step jumps by the entry's own block count: an entry spanning 3 blocks at
            // address 10 moves the scan to 13.
            while (address < usedBlocksCount)
            {
                cancellationToken.ThrowIfCancellationRequested();

                StorageEntry entry = await this.ReadEntryAsync(address, cancellationToken).ConfigureAwait(false);
                entries.TryAdd(entry);
                address += entry.BlocksCount;

                // Each report carries the next address and the used-block total.
                progress?.Report(new IndexTableRestorationStatus(address, usedBlocksCount));
            }

            // The collected entries are partitioned and trailing free space is added before saving,
            // so the saved index covers the space after the last entry.
            CollectionExtensions2.AddTrailingFreeSpace(CollectionExtensions2.PartitionMessages(entries), this.Context);
            return IndexTableRestoreResult.Create(await this.InsertAsync(entries, cancellationToken).ConfigureAwait(false));
        }
    }

    /// <summary>
    /// Walks from the end of memory toward the index's coverage. The newest backup record met
    /// supplies the last entries of each cash register directly, so older blocks need not be read
    /// one by one.
    /// </summary>
    internal sealed class BackwardsPartialIndexTableRestorer : IndexTableRestorer
    {
        public BackwardsPartialIndexTableRestorer(IndexTableStorageService indexTable, MemoryBlockReader memory, BlockSource serializer, BlockUsage context)
            : base(indexTable, memory, serializer, context)
        {
        }

        public override async Task<IndexTableRestoreResult> RestoreAsync(IProgress<IIndexTableRestorationStatus> progress, CancellationToken cancellationToken)
        {
            uint usedBlocksCount = this.Context.MemoryUsedBlocksCount;
            if (usedBlocksCount == 0)
            {
                return IndexTableRestoreResult.Empty;
            }

            uint lastRestored = this.Context.IndexTableBlocksCount ?? 0;
            // The signed int lets Address - 1 reach -1, which ends the loop without wrapping.
            int address = (int)usedBlocksCount - 1;
            bool backupRestored = false;
            BlockCollection entries = new BlockCollection();
            // Stops at the last indexed block, or at the first block no entry holds.
            while (address >= lastRestored)
            {
                cancellationToken.ThrowIfCancellationRequested();

                StorageEntry entry = await this.ReadEntryOrNullAsync((uint)address, cancellationToken).ConfigureAwait(false);
                if (entry == null)
                {
                    break;
                }

                entries.TryAdd(entry);

                // Only the newest backup met on the way back is expanded; older ones are kept as
                // plain entries.
                if (!backupRestored && entry is BackupEntry backupEntry)
                {
                    backupRestored = true;
                    RecordSummary backup = await new BackupRecordReader(backupEntry, (CertificateMemory)this.Memory, this.Serializer).ReadAsync(cancellationToken).ConfigureAwait(false);
                    entries.AddNew(await this.ReadBackupEntriesAsync(backup, cancellationToken).ConfigureAwait(false));

                    // With no unprocessed request in the backup, the scan ends at once. Otherwise the
                    // stop bound rises to it, never below a bound taken from the index table.
                    uint? lowestUnprocessed = backup.GetLowestUnprocessedRequestAddress();
                    if (!lowestUnprocessed.HasValue)
                    {
                        break;
                    }

                    lastRestored = Math.Max(lastRestored, lowestUnprocessed.Value);
                }

                // The next address comes from the entry's own address, so an entry spanning several
                // blocks is skipped as a whole.
                address = (int)entry.Address - 1;

                // Progress counts the indexed blocks plus the blocks scanned since the end, capped
                // at the total: 100 used, lastRestored 40, address 89 gives 40 + 10 = 50 of 100.
                progress?.Report(new IndexTableRestorationStatus((uint)Math.Min(lastRestored + (usedBlocksCount - address - 1L), usedBlocksCount), usedBlocksCount));
            }

            CollectionExtensions2.AddTrailingFreeSpace(CollectionExtensions2.PartitionMessages(entries), this.Context);
            return IndexTableRestoreResult.Create(await this.InsertAsync(entries, cancellationToken).ConfigureAwait(false));
        }

        /// <summary>
        /// Each present address adds one entry, in a fixed order per cash register.
        /// </summary>
        private async Task<IReadOnlyCollection<StorageEntry>> ReadBackupEntriesAsync(RecordSummary backup, CancellationToken cancellationToken)
        {
            List<StorageEntry> entries = new List<StorageEntry>();
            foreach (IndexEntry2 item in backup.Items)
            {
                foreach (uint? address in new[] { item.LastCertificateRecordAddress, item.LastIdentityRecordAddress, item.LastReceiptRequestAddress, item.LastReceiptResponseAddress, item.LastLocationRequestAddress, item.LastLocationResponseAddress })
                {
                    if (address.HasValue)
                    {
                        entries.Add(await this.ReadEntryAsync(address.Value, cancellationToken).ConfigureAwait(false));
                    }
                }
            }

            return entries;
        }
    }
}
