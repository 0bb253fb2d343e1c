/*
 * Rebuilds the index table by walking memory blocks downward from the last used block to the count
 * already indexed, collecting each record read. The first DefaultMemoryEntry met builds a summary
 * entry list. The latest records that summary points to are added, and its lowest unprocessed
 * address can raise the stopping point. The collected records are partitioned, trailing free space
 * from the context is added, and the set is passed to the base applier.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using App.RegistrationSync;
using App.ValidationRules;
using BlockStorage;
using CashRegister;
using CollectionExtensions;
using Commands;
using ConflictResolution;
using Exchange;
using Messages;
using WellaLio;
using WellaLio.Core.Data;

namespace DuplicateResolution;

internal sealed class IndexTableRestorer : Resolution.IndexTableRestorer
{
    /// <summary>
    /// Block source passed to summary building together with the base reader.
    /// </summary>
    private readonly BlockSource memory;

    public IndexTableRestorer(EntryStore store, MemoryBlockReader reader, BlockSource memory, BlockUsage serverContext) : base(store, reader, serverContext)
    {
        this.memory = memory ?? throw new ArgumentNullException(nameof(memory));
    }

    public override async Task<RestoreResult> RestoreAsync(IProgress<IIndexTableRestorationStatus> progress, CancellationToken token)
    {
        var usedBlocksCount = Context.MemoryUsedBlocksCount;
        // No used blocks means there is nothing to restore.
        if (usedBlocksCount == 0)
        {
            return RestoreResult.Empty;
        }

        var reader = Memory;
        var source = memory;

        // Blocks below this count are already indexed; a null count means scanning runs down to
        // address zero.
        var lastRestored = Context.IndexTableBlocksCount ?? 0;
        var address = (int)usedBlocksCount - 1;
        var summaryRestored = false;
        var records = new BlockCollection();
        while (address >= lastRestored)
        {
            token.ThrowIfCancellationRequested();
            var record = await ReadBlockOrNullAsync((uint)address, token).ConfigureAwait(false);
            if (record == null)
            {
                // A missing block ends the scan, but records gathered so far are still applied.
                break;
            }

            records.Add(record);

            // Since the scan runs downward, only the highest-addressed DefaultMemoryEntry builds a
            // summary.
            if (!summaryRestored && record is DefaultMemoryEntry defaultEntry)
            {
                summaryRestored = true;
                var summary = await EntryExtensions.BuildEntryListAsync(defaultEntry, (CertificateMemory)reader, source, token).ConfigureAwait(false);
                var heads = await ReadSummaryRecordsAsync(summary, token).ConfigureAwait(false);
                records.Add(heads);

                var lastAddress = summary.MinUnprocessedAddress();
                if (!lastAddress.HasValue)
                {
                    // A summary with no unprocessed address stops the scan here.
                    break;
                }

                // Raises the lower bound past blocks the summary already covers; Max keeps it from
                // dropping below the indexed count.
                lastRestored = Math.Max(lastRestored, lastAddress.Value);
            }

            // The next address follows the returned record's own address rather than the loop
            // counter.
            address = (int)record.Address - 1;
            if (progress != null)
            {
                // Example: 10 used blocks, lastRestored 2, address now 6 gives 2 + (10 - 6 - 1) =
                // 5 of 10; Min caps the value at the total.
                var status = new RestorationState((uint)Math.Min(lastRestored + (usedBlocksCount - address - 1L), usedBlocksCount), usedBlocksCount);
                progress.Report(status);
            }
        }

        CollectionExtensions2.AddTrailingFreeSpace(CollectionExtensions2.PartitionMessages(records), Context);

        var result = await ((RecordApplier)this).Perform(records, token).ConfigureAwait(false);
        return RestoreResult.From(result);
    }

    private async Task<IReadOnlyCollection<StorageEntry>> ReadSummaryRecordsAsync(RecordSummary summary, CancellationToken token)
    {
        if (summary == null)
        {
            throw new ArgumentNullException(Strings.GetTableString2587());
        }

        var records = new List<StorageEntry>();
        // Each item adds up to six blocks in fixed order: certificate, identity, receipt request
        // and response, then location request and response; addresses without a value are skipped.
        foreach (var item in summary.Items)
        {
            if (item.LastCertificateRecordAddress.HasValue)
            {
                records.Add(await ReadBlockAsync(item.LastCertificateRecordAddress.Value, token).ConfigureAwait(false));
            }

            if (item.LastIdentityRecordAddress.HasValue)
            {
                records.Add(await ReadBlockAsync(item.LastIdentityRecordAddress.Value, token).ConfigureAwait(false));
            }

            if (item.LastReceiptRequestAddress.HasValue)
            {
                records.Add(await ReadBlockAsync(item.LastReceiptRequestAddress.Value, token).ConfigureAwait(false));
            }

            if (item.LastReceiptResponseAddress.HasValue)
            {
                records.Add(await ReadBlockAsync(item.LastReceiptResponseAddress.Value, token).ConfigureAwait(false));
            }

            if (item.LastLocationRequestAddress.HasValue)
            {
                records.Add(await ReadBlockAsync(item.LastLocationRequestAddress.Value, token).ConfigureAwait(false));
            }

            if (item.LastLocationResponseAddress.HasValue)
            {
                records.Add(await ReadBlockAsync(item.LastLocationResponseAddress.Value, token).ConfigureAwait(false));
            }
        }

        return records;
    }
}
