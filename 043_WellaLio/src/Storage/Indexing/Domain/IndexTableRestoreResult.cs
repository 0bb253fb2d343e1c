/*
 * Immutable summary of an index table restore, with entries split into restored, skipped and
 * replaced groups plus per-entry validation results. Create builds it from an InsertBatchResult,
 * so a restore reports the same groups as a batch insert, with inserted entries reported as
 * restored. Empty gives one shared instance whose four collections are all empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaLio.Core.Extensions;

namespace WellaLio.Storage.Indexing.Domain
{
    internal sealed class IndexTableRestoreResult
    {
        /// <summary>
        /// Used only by Empty, which passes four empty sequences through the internal constructor.
        /// </summary>
        private IndexTableRestoreResult()
            :
            this(
                Enumerable.Empty<Entry>(), 
                Enumerable.Empty<Entry>(), 
                Enumerable.Empty<Entry>(), 
                Enumerable.Empty<InsertBatchEntryValidationResult>())
        {}

        internal IndexTableRestoreResult(IEnumerable<Entry> restored, 
            IEnumerable<Entry> skipped, 
            IEnumerable<Entry> replaced, 
            IEnumerable<InsertBatchEntryValidationResult> validationResults)
        {
            // Each sequence passes through ToReadOnlyCollection, so each property exposes a
            // read-only collection.
            Restored = restored.ToReadOnlyCollection();
            Skipped = skipped.ToReadOnlyCollection();
            Replaced = replaced.ToReadOnlyCollection();
            ValidationResults = validationResults.ToReadOnlyCollection();
        }

        /// <summary>
        /// Restored entries.
        /// </summary>
        public IReadOnlyCollection<Entry> Restored { get; }

        /// <summary>
        /// Skipped entries.
        /// </summary>
        public IReadOnlyCollection<Entry> Skipped { get; }

        /// <summary>
        /// Replaced entries.
        /// </summary>
        public IReadOnlyCollection<Entry> Replaced { get; }

        /// <summary>
        /// Validation results related to restore operation.
        /// </summary>
        public IReadOnlyCollection<InsertBatchEntryValidationResult> ValidationResults { get; }

        /// <summary>
        /// Throws for a null insertResult. Inserted becomes Restored, while Skipped, Replaced and
        /// ValidationResults keep their names.
        /// </summary>
        public static IndexTableRestoreResult Create(InsertBatchResult insertResult)
        {
            if (insertResult == null)
            {
                throw new ArgumentNullException(nameof(insertResult));
            }

            return new IndexTableRestoreResult(
                insertResult.Inserted,
                insertResult.Skipped,
                insertResult.Replaced,
                insertResult.ValidationResults);
        }

        /// <summary>
        /// Created once when the type is initialized and shared by every caller that asks for an
        /// empty result.
        /// </summary>
        public static IndexTableRestoreResult Empty { get; } = new IndexTableRestoreResult();
    }
}
