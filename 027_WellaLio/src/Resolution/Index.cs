/*
 * Rebuilds an index table from stored memory blocks. The abstract restorer keeps the block reader,
 * offers two ways to read one block and map it to an entry, and its factory chooses a concrete
 * restorer from the restoration mode. The full restorer walks the blocks from the index table
 * count up to the used block count, collecting entries and reporting progress. After the walk it
 * appends trailing free space and passes the collection to the inherited step that yields the
 * restore result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

using WellaLio;

namespace Resolution
{
    using IndexTableRestorationMode = WellaLio.Core.Data.IndexTableRestorationMode;

    abstract class IndexTableRestorer : ConflictResolution.RecordApplier
    {
        /// <exception cref="ArgumentNullException"/>
        protected IndexTableRestorer(App.RegistrationSync.EntryStore context, BlockStorage.MemoryBlockReader memory, ConflictResolution.BlockUsage info)
            : base(context, info)
        {
            // A null reader is rejected here, before either read method can run.
            this.memory = memory ?? throw new ArgumentNullException(Messages.Strings.OY());
        }

        protected async Task<Exchange.StorageEntry> ReadBlockAsync(uint address, CancellationToken stoppingToken)
        {
            var array = await ((CollectionExtensions.CertificateMemory)this.Memory).A(address, stoppingToken).ConfigureAwait(false);
            // Unlike ReadBlockOrNullAsync, this maps the read bytes with no null check on them.
            return CollectionExtensions.RecordMapper.MapStoredItem(array);
        }

        protected async Task<Exchange.StorageEntry> ReadBlockOrNullAsync(uint address, CancellationToken stoppingToken)
        {
            var array = await this.Memory.a(address, stoppingToken).ConfigureAwait(false);
            // A null read yields a null entry rather than being handed to the mapper.
            return array != null ? CollectionExtensions.RecordMapper.MapStoredItem(array) : null;
        }

        /// <exception cref="ArgumentOutOfRangeException"/>
        public static IndexTableRestorer Create(App.RegistrationSync.EntryStore context, BlockStorage.MemoryBlockReader memory, CollectionExtensions.BlockSource writer, IndexTableRestorationMode mode, ConflictResolution.BlockUsage info)
        {
            // Only Full and BackwardsPartial have restorers, and any other value throws. Only the
            // BackwardsPartial restorer also receives the block source.
            switch (mode)
            {
                case IndexTableRestorationMode.Full:
                    return new Storage.FullIndexTableRestorer(context, memory, info);

                case IndexTableRestorationMode.BackwardsPartial:
                    return new DuplicateResolution.IndexTableRestorer(context, memory, writer, info);

                default:
                    throw new ArgumentOutOfRangeException(Messages.Strings.uO());
            }
        }

        private readonly BlockStorage.MemoryBlockReader memory;
        protected BlockStorage.MemoryBlockReader Memory
        {
            get
            {
                return this.memory;
            }
        }
    }
}

namespace Storage
{
    using IIndexTableRestorationStatus = WellaLio.Core.Data.IIndexTableRestorationStatus;

    sealed class FullIndexTableRestorer : Resolution.IndexTableRestorer
    {
        public FullIndexTableRestorer(App.RegistrationSync.EntryStore context, BlockStorage.MemoryBlockReader memory, ConflictResolution.BlockUsage info)
            : base(context, memory, info)
        {

        }
 
        public override async Task<Commands.RestoreResult> RestoreAsync(IProgress<IIndexTableRestorationStatus> progress, CancellationToken stoppingToken)
        {
            // The scan starts at the index table block count, or at address 0 when that count is
            // missing.
            uint address = this.Context.IndexTableBlocksCount.GetValueOrDefault();
            uint usedBlocksCount = this.Context.MemoryUsedBlocksCount;

            CollectionExtensions.BlockCollection blocks = new CollectionExtensions.BlockCollection();
            // Each step advances by the entry's own block count. For example, an entry of 3 blocks
            // read at 4 moves the address to 7, and the loop ends once the address reaches or
            // passes the used count.
            while (address < usedBlocksCount)
            {
                stoppingToken.ThrowIfCancellationRequested();

                var entry = await this.ReadBlockAsync(address, stoppingToken).ConfigureAwait(false);
                blocks.A(entry);
                address += entry.BlocksCount;

                if (progress != null)
                {
                    // Progress reports the address after this entry against the total used blocks,
                    // and is skipped when no sink is passed.
                    App.ValidationRules.RestorationState state = new App.ValidationRules.RestorationState(address, usedBlocksCount);
                    progress.Report(state);
                }
            }

            // This runs only after the scan, so the partitioned collection already holds every
            // read entry before free space is appended against the context.
            Commands.CollectionExtensions2.AddTrailingFreeSpace(Commands.CollectionExtensions2.PartitionMessages<CollectionExtensions.BlockCollection>(blocks), this.Context);
            return Commands.RestoreResult.A(await this.A(blocks, stoppingToken).ConfigureAwait(false));
        }
    }
}
