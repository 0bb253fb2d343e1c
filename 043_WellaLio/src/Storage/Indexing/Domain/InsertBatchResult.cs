/*
 * Describes what happened to a batch insert: the entries asked for, those written, skipped,
 * replaced and deleted, plus the validation results. Create derives these from a resolver result
 * that pairs a validation result with a delta of entries to insert and delete. The typed delta
 * hides the base Insert and Delete with typed collections, passing the same sequences to the base
 * so both views agree. It supports deep cloning through a copy constructor.
 */
using WellaLio.Core.Extensions;
using WellaLio.Storage.Indexing.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.Storage.Indexing.Domain
{
    internal class InsertBatchResult
    {
        /// <summary>
        /// Shared result with every collection empty, built through the private constructor.
        /// </summary>
        internal static InsertBatchResult Empty { get; } = new InsertBatchResult();

        private InsertBatchResult() : this(Enumerable.Empty<Entry>(), Enumerable.Empty<Entry>(), Enumerable.Empty<Entry>(), Enumerable.Empty<Entry>(), Enumerable.Empty<Entry>(), Array.Empty<InsertBatchEntryValidationResult>()) { }

        internal InsertBatchResult(IEnumerable<Entry> insert, IEnumerable<Entry> inserted, IEnumerable<Entry> skipped,
            IEnumerable<Entry> replaced, IEnumerable<Entry> deleted, IEnumerable<InsertBatchEntryValidationResult> validationResults)
        {
            Insert = insert.ToReadOnlyCollection();
            Inserted = inserted.ToReadOnlyCollection();
            Skipped = skipped.ToReadOnlyCollection();
            Replaced = replaced.ToReadOnlyCollection();
            Deleted = deleted.ToReadOnlyCollection();
            ValidationResults = validationResults.ToReadOnlyCollection();
        }

        public IReadOnlyCollection<Entry> Insert { get; }

        public IReadOnlyCollection<Entry> Inserted { get; }

        public IReadOnlyCollection<Entry> Skipped { get; }

        public IReadOnlyCollection<Entry> Replaced { get; }

        public IReadOnlyCollection<Entry> Deleted { get; }

        public IReadOnlyCollection<InsertBatchEntryValidationResult> ValidationResults { get; }

        internal static InsertBatchResult<TEntry> Create<TEntry>(InsertBatchEntryValidationIssueResolverResult<TEntry> resolveResult) where TEntry : Entry
        {
            // The requested entries' addresses go into a set so the address check below is a
            // constant-time lookup per delta entry.
            var entriesToInsertAddresses = resolveResult.ValidationResult.EntriesToInsert.Select(i => i.Address).ToHashSet();

            // Requested entries missing from the delta's insert list count as skipped; Except uses
            // the entries' default equality and drops repeats, so an entry listed twice appears at
            // most once.
            var skipped = resolveResult.ValidationResult.EntriesToInsert.Except(resolveResult.Delta.Insert);

            // Keeps delta entries of type UnknownEntry whose address matches a requested one; with
            // requested addresses 4 and 9, an UnknownEntry at 9 is kept and one at 12 is not.
            var inserted = resolveResult.Delta.Insert.Where(i => i is UnknownEntry && entriesToInsertAddresses.Contains(i.Address));

            var validationResults = new[] { resolveResult.ValidationResult };

            return new InsertBatchResult<TEntry>(resolveResult.ValidationResult.EntriesToInsert, resolveResult.Delta.Insert, skipped, inserted,
                resolveResult.Delta.Delete, validationResults);
        }
    }

    /// <summary>
    /// Pairs a validation result with the delta computed for it; Create reads both parts.
    /// </summary>
    internal class InsertBatchEntryValidationIssueResolverResult
    {
        internal InsertBatchEntryValidationIssueResolverResult(InsertBatchEntryValidationResult validationResult, BatchEntryDelta delta)
        {
            this.ValidationResult = validationResult;
            this.Delta = delta;
        }

        public InsertBatchEntryValidationResult ValidationResult { get; }

        public BatchEntryDelta Delta { get; }
    }

    internal sealed class BatchEntryDelta<TEntry> : BatchEntryDelta, IDeepCloneable<BatchEntryDelta<TEntry>>, IDeepCloneable where TEntry : Entry
    {
        internal static BatchEntryDelta<TEntry> Empty { get; } = new BatchEntryDelta<TEntry>();

        private BatchEntryDelta() : this(Array.Empty<TEntry>(), Array.Empty<TEntry>()) { }

        internal BatchEntryDelta(IEnumerable<TEntry> insert, IEnumerable<TEntry> delete)
            : base(insert, delete)
        {
            Insert = insert.ToReadOnlyCollection();
            Delete = delete.ToReadOnlyCollection();
        }

        internal BatchEntryDelta(BatchEntryDelta<TEntry> delta) : base(delta)
        {
            // Reuses the source's read-only collections by reference, so the clone holds the same
            // collection objects.
            Insert = delta.Insert;
            Delete = delta.Delete;
        }

        public new IReadOnlyCollection<TEntry> Insert { get; }

        public new IReadOnlyCollection<TEntry> Delete { get; }

        /// <summary>
        /// Builds a delta that only inserts, with an empty delete list.
        /// </summary>
        internal new static BatchEntryDelta<TEntry> FromInsert(IEnumerable<TEntry> insert)
        {
            return new BatchEntryDelta<TEntry>(insert, Array.Empty<TEntry>());
        }

        public new BatchEntryDelta<TEntry> DeepClone()
        {
            return new BatchEntryDelta<TEntry>(this);
        }

        /// <summary>
        /// Forwards the untyped interface call to the typed DeepClone.
        /// </summary>
        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
