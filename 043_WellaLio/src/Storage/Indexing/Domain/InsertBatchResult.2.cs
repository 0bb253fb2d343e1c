/*
 * Typed outcome of an insert batch. For each input it records whether the entry was to be
 * inserted, was inserted, skipped, replaced or deleted, along with the validation results. Every
 * sequence is materialised into a read-only collection and also passed to the non-generic base.
 * ToInsertResult reduces a batch of at most one entry to a single-insert result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaLio.Core.Extensions;

namespace WellaLio.Storage.Indexing.Domain
{
    internal sealed class InsertBatchResult<TEntry> : InsertBatchResult
        where TEntry : Entry
    {
        /// <summary>
        /// One shared empty sequence is reused for every list of the Empty result.
        /// </summary>
        private static readonly IEnumerable<TEntry> EmptyEntryEnumerable = Enumerable.Empty<TEntry>();
        /// <summary>
        /// Returned by the batch insert when it receives no entries.
        /// </summary>
        internal static InsertBatchResult<TEntry> Empty { get; } = new InsertBatchResult<TEntry>();

        #region Properties

        public IReadOnlyCollection<TEntry> Insert { get; }

        public IReadOnlyCollection<TEntry> Inserted { get; }

        public IReadOnlyCollection<TEntry> Skipped { get; }

        public IReadOnlyCollection<TEntry> Replaced { get; }

        public IReadOnlyCollection<TEntry> Deleted { get; }

        public IReadOnlyCollection<InsertBatchEntryValidationResult<TEntry>> ValidationResults { get; }

        #endregion Properties


        #region Constructors

        /// <summary>
        /// Builds the all-empty result used by Empty, so none of its collections is null.
        /// </summary>
        private InsertBatchResult()
            : this(
                   insert: EmptyEntryEnumerable,
                   inserted: EmptyEntryEnumerable,
                   skipped: EmptyEntryEnumerable,
                   replaced: EmptyEntryEnumerable,
                   deleted: EmptyEntryEnumerable,
                   validationResults: Array.Empty<InsertBatchEntryValidationResult<TEntry>>())
        {
        }

        internal InsertBatchResult(
            IEnumerable<TEntry> insert,
            IEnumerable<TEntry> inserted,
            IEnumerable<TEntry> skipped,
            IEnumerable<TEntry> replaced,
            IEnumerable<TEntry> deleted,
            IEnumerable<InsertBatchEntryValidationResult<TEntry>> validationResults)
            : base(
                 insert: insert, 
                 inserted: inserted,
                 skipped: skipped, 
                 replaced: replaced,
                 deleted: deleted,
                 validationResults: validationResults)
        {
            // A null argument stays null rather than becoming an empty collection.
            Insert = insert == null ? null : insert.ToReadOnlyCollection();
            Inserted = inserted == null ? null : inserted.ToReadOnlyCollection();
            Skipped = skipped == null ? null : skipped.ToReadOnlyCollection();
            Replaced = replaced == null ? null : replaced.ToReadOnlyCollection();
            Deleted = deleted == null ? null : deleted.ToReadOnlyCollection();
            ValidationResults = validationResults == null ? null : validationResults.ToReadOnlyCollection();
        }

        #endregion Constructors

        /// <summary>
        /// Lets the single-entry insert reuse the batch path and then unwrap its result.
        /// </summary>
        internal InsertResult<TEntry> ToInsertResult()
        {
            // Only Insert is checked here. SingleOrDefault below also throws if any other list
            // holds more than one entry.
            if (this.Insert.Count > 1)
                throw new InvalidOperationException("Unable to create insert result from batch result.");

            // An empty list yields null. For example, Insert {e}, Inserted {e} and the rest empty
            // give InsertResult(e, e, null, null, null, validationResults).
            var insert = this.Insert.SingleOrDefault();
            var inserted = this.Inserted.SingleOrDefault();
            var skipped = this.Skipped.SingleOrDefault();
            var replaced = this.Replaced.SingleOrDefault();
            var deleted = this.Deleted.SingleOrDefault();
            return new InsertResult<TEntry>(insert, inserted, skipped, replaced, deleted, this.ValidationResults);
        }
    }
}
