/*
 * Base for index table restorers that insert batches of entries into an IndexTableStorageService.
 * The main InsertAsync wraps one insert in a transaction, then patches the outcome. Entries the
 * storage skipped are inserted again as UnknownEntry records, and deleted entries become
 * UnknownEntry records when the block count shrank. The reported result is rebuilt to match. The
 * method commits, rolls back or disposes the transaction only when it opened it.
 */
using WellaLio.Core.Data;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Services;

using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Storage.Indexing.Restoration
{
    internal abstract class IndexTableRestorerBase
    {
        protected IndexTableRestorerBase(IndexTableStorageService repository, IndexTableRestorationContext context)
        {
            this.IndexTable = repository ?? throw new ArgumentNullException(nameof(repository));
            this.Context = context ?? throw new ArgumentNullException(nameof(context));
        }


        protected IndexTableStorageService IndexTable { get; }

        protected IndexTableRestorationContext Context { get; }


        /// <summary>
        /// Subclasses perform the restore, reporting progress and returning the result.
        /// </summary>
        public abstract Task<IndexTableRestoreResult> RestoreAsync(IProgress<IIndexTableRestorationStatus> progress, CancellationToken cancellationToken);


        /// <summary>
        /// Uses default options, so this overload always opens and owns its own transaction.
        /// </summary>
        protected Task<InsertBatchResult> InsertAsync(IEnumerable<Entry> entries, CancellationToken cancellationToken)
        {
            var options = this.CreateDefaultInsertBatchOptions();

            return InsertAsync(entries, options, cancellationToken);
        }

        protected async Task<InsertBatchResult> InsertAsync(IEnumerable<Entry> entries, InsertBatchOptions options, CancellationToken cancellationToken)
        {
            var transaction = options.Transaction ?? IndexTable.BeginTransaction();
            // Ownership is decided before options.Transaction is overwritten, because a caller's
            // transaction must be left for the caller to commit.
            var ownsTransaction = options.Transaction == null;

            // The options object keeps this transaction, so the storage insert runs inside it.
            options.Transaction = transaction;

            try
            {
                // Block count before the insert, compared afterwards to see whether the table
                // shrank.
                var indexTableBlocksCount = await IndexTable.GetBlocksCountAsync(cancellationToken)
                    .ConfigureAwait(false);

                var result = await IndexTable.InsertAsync(entries, options, cancellationToken)
                    .ConfigureAwait(false);

                var skipped = result.Skipped.ToList();
                var deleted = result.Deleted.ToList();
                var replaced = result.Replaced.ToList();


                // Skipped entries are re-inserted as UnknownEntry with the Throw strategy. Any
                // validation issue aborts the whole batch, and since all are now stored the
                // reported skipped list is emptied.
                if (result.Skipped.Count > 0)
                {
                    var entries1 = result.Skipped
                        .Select(UnknownEntry.From)
                        .ToList();

                    var options1 = new InsertBatchOptions<UnknownEntry>();
                    options1.Validation.IssueResolverStrategy = ValidationIssueResolverStrategyAlias.Throw;
                    options1.Validation.StopOnFirstIssue = true;
                    options1.Validation.Skip = false;
                    options1.Transaction = transaction;

                    await IndexTable.InsertAsync(entries1, options1, cancellationToken)
                        .ConfigureAwait(false);

                    skipped.Clear();
                }

                var indexTableBlocksCountCurrent = await IndexTable.GetBlocksCountAsync(cancellationToken)
                    .ConfigureAwait(false);

                // The guard keeps the uint subtraction from wrapping.
                if (indexTableBlocksCountCurrent < indexTableBlocksCount)
                {
                    uint diff = indexTableBlocksCount - indexTableBlocksCountCurrent;

                    var unknown = new List<UnknownEntry>();

                    // Deleted entries are taken from the highest address down and moved from
                    // deleted to replaced until replaced totals more than diff blocks. For
                    // example, with diff 3, empty replaced and blocks 2 then 2, the sums are 2 and
                    // then 4, so both entries are converted.
                    foreach (var item in result.Deleted.OrderByDescending(i => i.Address))
                    {
                        var entry = UnknownEntry.From(item);

                        unknown.Add(entry);

                        deleted.Remove(item);
                        replaced.Add(item);

                        // The sum also counts entries the storage already reported as replaced.
                        var totalBlocksCount = replaced.Sum(i => i.BlocksCount);

                        if (totalBlocksCount > diff)
                        {
                            break;
                        }
                    }

                    var options1 = new InsertBatchOptions<UnknownEntry>();
                    options1.Validation.IssueResolverStrategy = ValidationIssueResolverStrategyAlias.Throw;
                    options1.Validation.StopOnFirstIssue = true;
                    options1.Validation.Skip = false;
                    options1.Transaction = transaction;

                    await IndexTable.InsertAsync(unknown, options1, cancellationToken)
                        .ConfigureAwait(false);
                }


                // A caller-supplied transaction is left open for the caller to commit.
                if (ownsTransaction == true)
                {
                    transaction.Commit();
                }

                // The result is rebuilt so callers see the adjusted skipped, replaced and deleted
                // lists.
                result = new InsertBatchResult(
                    result.Insert,
                    result.Inserted,
                    skipped,
                    replaced,
                    deleted,
                    result.ValidationResults
                    );

                return result;

            }
            catch (Exception)
            {
                // Rolls back only an owned transaction, then rethrows the original exception.
                if (ownsTransaction == true)
                {
                    transaction.Rollback();
                }

                throw;
            }
            finally
            {
                if (ownsTransaction == true)
                {
                    transaction.Dispose();
                }
            }
        }

        /// <summary>
        /// Defaults: validation runs, every issue is collected, and the default resolver strategies
        /// apply.
        /// </summary>
        private InsertBatchOptions CreateDefaultInsertBatchOptions()
        {
            return new InsertBatchOptionsBuilder()
                .SetSkipValidation(false)
                .SetStopOnFirstValidationIssue(false)
                .SetDefaultValidationIssueResolverStrategies()
                .Build();
        }
    }
}
