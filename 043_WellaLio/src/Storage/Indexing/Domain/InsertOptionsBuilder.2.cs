/*
 * Collects insert settings through chainable setters and turns them into a fresh InsertOptions on
 * each Build call, so one builder can produce several option sets. Unset values stay at their
 * defaults: no transaction, validation not skipped, no stop at the first issue, and the alias
 * type's default value.
 */
using System.Data.Common;

namespace WellaLio.Storage.Indexing.Domain
{
    internal sealed class InsertOptionsBuilder<TEntry> where TEntry : Entry
    {
        private DbTransaction transaction;
        private bool validationSkip;
        private bool stopOnFirstValidationIssue;
        private ValidationIssueResolverStrategyAlias validationIssueResolverStrategyAlias;

        public InsertOptionsBuilder<TEntry> SetSkipValidation(bool skip = true)
        {
            validationSkip = skip;
            return this;
        }

        public InsertOptionsBuilder<TEntry> SetTransaction(DbTransaction transaction)
        {
            this.transaction = transaction;
            return this;
        }

        public InsertOptionsBuilder<TEntry> SetStopOnFirstValidationIssue(bool value = true)
        {
            stopOnFirstValidationIssue = value;
            return this;
        }

        public InsertOptionsBuilder<TEntry> SetValidationIssueResolverStrategy(ValidationIssueResolverStrategyAlias alias)
        {
            validationIssueResolverStrategyAlias = alias;
            return this;
        }

        public InsertOptions<TEntry> Build()
        {
            // The nested initializer for Validation assigns into the object the Validation
            // property already holds rather than creating one, so InsertOptions must construct
            // that object itself.
            return new InsertOptions<TEntry>
            {
                Transaction = transaction,
                Validation =
                {
                    Skip = validationSkip,
                    StopOnFirstIssue = stopOnFirstValidationIssue,
                    IssueResolverStrategy = validationIssueResolverStrategyAlias
                }
            };
        }
    }
}
