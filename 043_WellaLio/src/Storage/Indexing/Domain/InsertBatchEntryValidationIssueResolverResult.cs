/*
 * Carries the outcome of resolving validation issues for an insert batch: the validation result
 * and the delta of entries to insert and delete. The generic class keeps typed copies of both
 * values and also hands them to the non-generic base. The factories build an insert-only delta
 * straight from entries already known to be valid.
 */
using System;
using System.Collections.Generic;

namespace WellaLio.Storage.Indexing.Domain
{
    internal class InsertBatchEntryValidationIssueResolverResult<TEntry> : InsertBatchEntryValidationIssueResolverResult where TEntry : Entry
    {
        /// <summary>
        /// Shared instance pairing a valid validation result with an empty delta, for batches that
        /// resolve to nothing.
        /// </summary>
        internal static InsertBatchEntryValidationIssueResolverResult<TEntry> Empty { get; } = new InsertBatchEntryValidationIssueResolverResult<TEntry>();

        #region Constructors

        private InsertBatchEntryValidationIssueResolverResult() : this(InsertBatchEntryValidationResult<TEntry>.Valid, BatchEntryDelta<TEntry>.Empty) { }

        internal InsertBatchEntryValidationIssueResolverResult(
            InsertBatchEntryValidationResult<TEntry> validationResult,
            BatchEntryDelta<TEntry> delta) : base(validationResult, delta)
        {
            ValidationResult = validationResult;
            Delta = delta;
        }

        #endregion Constructors

        public InsertBatchEntryValidationResult<TEntry> ValidationResult { get; }

        public BatchEntryDelta<TEntry> Delta { get; }


        internal static InsertBatchEntryValidationIssueResolverResult<TEntry> FromValidValidationResult(InsertBatchEntryValidationResult<TEntry> validationResult)
        {
            // Only a valid result may become an insert-only delta; anything else raises
            // ArgumentException.
            if (!validationResult.IsValid)
                throw new ArgumentException("Validation result is not valid.", nameof(validationResult));

            // Every entry the validation result accepted goes into the delta's insert side, and
            // nothing is scheduled for deletion.
            var delta = BatchEntryDelta<TEntry>.FromInsert(validationResult.EntriesToInsert);

            return new InsertBatchEntryValidationIssueResolverResult<TEntry>(
                validationResult,
                delta);
        }


        /// <summary>
        /// Used when validation is skipped: the same sequence feeds both the valid result and the
        /// insert-only delta.
        /// </summary>
        internal static InsertBatchEntryValidationIssueResolverResult<TEntry> CreateValid(IEnumerable<TEntry> entriesToInsert)
        {
            var validationResult = InsertBatchEntryValidationResult<TEntry>.CreateValid(entriesToInsert);
            var delta = BatchEntryDelta<TEntry>.FromInsert(entriesToInsert);

            return new InsertBatchEntryValidationIssueResolverResult<TEntry>(
                validationResult,
                delta);
        }
    }
}
