/*
 * Collects validation settings through chained calls, each of which returns the same builder, and
 * turns them into a scope on Build. Settings that are never set keep their defaults: no
 * transaction, both flags false, and the default resolver kind.
 */
using System.Data.Common;
using Exchange;

namespace Commands
{
    internal sealed class ValidationScopeBuilder<T> where T : StorageEntry
    {
        DbTransaction transaction;
        bool skip;
        bool stopOnFirstIssue;
        ResolverKind issueResolverStrategy;

        public ValidationScopeBuilder<T> WithSkip(bool value = true)
        {
            skip = value;
            return this;
        }

        public ValidationScopeBuilder<T> WithTransaction(DbTransaction value)
        {
            transaction = value;
            return this;
        }

        public ValidationScopeBuilder<T> WithStopOnFirstIssue(bool value = true)
        {
            this.stopOnFirstIssue = value;
            return this;
        }

        public ValidationScopeBuilder<T> WithIssueResolverStrategy(ResolverKind value)
        {
            issueResolverStrategy = value;
            return this;
        }

        public ValidationScope<T> Build()
        {
            // The default constructor creates the options object, and the nested initializer sets
            // its properties in place; each call to Build gives a new scope.
            return new ValidationScope<T>
            {
                Transaction = transaction,
                Validation = { Skip = skip, StopOnFirstIssue = stopOnFirstIssue, IssueResolverStrategy = issueResolverStrategy },
            };
        }
    }
}
