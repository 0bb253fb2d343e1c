/*
 * Validation result for registration batches that also tracks responses not matched to any entry.
 */
using System.Collections.Generic;
using WellaLio.Core.Extensions;

namespace WellaLio.Storage.Indexing.Domain
{
    internal sealed class InsertBatchRegistrationEntryValidationResult :
        InsertBatchEntryValidationResult<RegistrationEntry>
    {
        #region Properties

        /// <summary>
        /// A batch is valid only if the base checks pass and no responses are unmatched. For
        /// example, with no duplicates but two unmatched responses it is invalid.
        /// </summary>
        public override bool IsValid => base.IsValid && this.UnmatchedResponses.Count == 0;

        public IReadOnlyCollection<RegistrationResponseEntry> UnmatchedResponses { get; }

        #endregion Properties

        #region Constructors

        internal InsertBatchRegistrationEntryValidationResult(
            IEnumerable<RegistrationEntry> entriesToInsert,
            IEnumerable<RegistrationResponseEntry> unmatchedResponses,
            IEnumerable<IDuplicateEntryLookupIndexResult<RegistrationEntry>> duplicates)
            : base(entriesToInsert, duplicates)
        {
            // The sequence is materialised once, so later reads of Count do not enumerate it
            // again.
            this.UnmatchedResponses = unmatchedResponses.ToReadOnlyCollection();
        }

        #endregion Constructors
    }
}
