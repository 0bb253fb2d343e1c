/*
 * Holds mutable switches that control validation of an insert batch: whether to skip it, whether
 * to stop at the first issue, and which resolver strategy handles issues. Defaults can be used, or
 * the switches can be copied from the options of a single insert.
 */
using System;

namespace WellaLio.Storage.Indexing.Domain
{
    internal class InsertBatchEntryValidationOptions<TEntry>
        where TEntry : Entry
    {
        #region Constructors

        /// <summary>
        /// Defaults: run validation, stop at the first issue, and resolve issues with the Throw
        /// strategy.
        /// </summary>
        public InsertBatchEntryValidationOptions()
        {
            this.Skip = false;
            this.StopOnFirstIssue = true;
            this.IssueResolverStrategy = ValidationIssueResolverStrategyAlias.Throw;
        }

        /// <summary>
        /// Copies all three switches from the single-insert options.
        /// </summary>
        public InsertBatchEntryValidationOptions(InsertValidationOptions<TEntry> options)
        {
            if (options == null)
                throw new ArgumentNullException(nameof(options));

            this.Skip = options.Skip;
            this.StopOnFirstIssue = options.StopOnFirstIssue;
            this.IssueResolverStrategy = options.IssueResolverStrategy;
        }

        #endregion Constructors

        #region Properties

        public bool Skip { get; set; }

        public bool StopOnFirstIssue { get; set; }

        public ValidationIssueResolverStrategyAlias IssueResolverStrategy { get; set; }

        #endregion Properties
    }
}
