/*
 * Service contracts for the indexing database: a factory for DatabaseContext that also exposes a
 * service provider, and an interceptor with sync and async hooks for when saving starts, completes
 * or fails. For a batch insert, a validator checks entries against options and returns a result,
 * and a resolver applies a strategy passed with each call to that result. Duplicate strategies
 * receive the entries to insert plus the duplicates found, grouped by lookup index. Registration
 * entries get their own validator and strategy interfaces layered over the generic ones.
 */
using Microsoft.EntityFrameworkCore.Diagnostics;
using Access;
using Microsoft.EntityFrameworkCore.Infrastructure;
using WellaLio.Storage.Indexing.Domain;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Storage.Indexing.Services
{
    interface IDatabaseContextFactory : IInfrastructure<IServiceProvider>, IDisposable
    {
        DatabaseContext Create();
    }

    interface IDbContextInterceptor : IInterceptor
    {
        void SaveChangesStarting(SavingChangesEventData data);

        Task SaveChangesStartingAsync(SavingChangesEventData data, CancellationToken cancellationToken = default);

        void SaveChangesCompleted(SavedChangesEventData data);

        Task SaveChangesCompletedAsync(SavedChangesEventData data, CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes the current interception result and returns one, so an implementation can pass it
        /// through or replace it.
        /// </summary>
        InterceptionResult<Exception> SaveChangesFailed(SaveFailedEventData data, InterceptionResult<Exception> result);

        Task<InterceptionResult<Exception>> SaveChangesFailedAsync(SaveFailedEventData data, InterceptionResult<Exception> result, CancellationToken cancellationToken = default);
    }

    interface IDuplicateEntryResolverStrategy<TEntry> where TEntry : Entry
    {
        /// <summary>
        /// Each element of duplicates carries the lookup index that matched and the existing
        /// entries found through it.
        /// </summary>
        Task<DuplicateEntryResolverResult<TEntry>> ResolveAsync(IReadOnlyCollection<TEntry> entriesToInsert, IReadOnlyCollection<IDuplicateEntryLookupIndexResult<TEntry>> duplicates, CancellationToken cancellationToken);
    }

    interface IEntryPointerSerializer
    {
        string Serialize(Entry entry);

        string Serialize(IEntryPointer entryPointer);
    }

    interface IInsertBatchEntryValidator<TEntry> where TEntry : Entry
    {
        Task<InsertBatchEntryValidationResult<TEntry>> ValidateAsync(IEnumerable<TEntry> entriesToInsert, InsertBatchValidatorOptions options, CancellationToken cancellationToken);
    }

    interface IInsertBatchRegistrationEntryValidator : IInsertBatchEntryValidator<RegistrationEntry>
    {
        /// <summary>
        /// Same parameters as the inherited ValidateAsync but a more specific return type, so it
        /// hides that member, and an implementing class must implement at least one of the two
        /// explicitly.
        /// </summary>
        Task<InsertBatchRegistrationEntryValidationResult> ValidateAsync(IEnumerable<RegistrationEntry> entriesToInsert, InsertBatchValidatorOptions options, CancellationToken cancellationToken);
    }

    interface IInsertBatchRegistrationEntryValidationIssueResolverStrategy :
        IInsertBatchValidationIssueResolverStrategy<RegistrationEntry>
    {
        /// <summary>
        /// Takes the registration-specific validation result and hides the generic ResolveAsync.
        /// </summary>
        new Task<InsertBatchEntryValidationIssueResolverResult<RegistrationEntry>> ResolveAsync(InsertBatchRegistrationEntryValidationResult validationResult, CancellationToken cancellationToken);
    }

    interface IInsertBatchValidationIssueResolverStrategy
    {
        /// <summary>
        /// Exposes the entry type handled next to the untyped ResolveAsync, so a strategy can be
        /// matched to a result without knowing TEntry.
        /// </summary>
        Type EntryType { get; }

        Task<InsertBatchEntryValidationIssueResolverResult> ResolveAsync(InsertBatchEntryValidationResult validationResult, CancellationToken cancellationToken);
    }

    interface IInsertBatchValidationIssueResolverStrategy<TEntry> : IInsertBatchValidationIssueResolverStrategy
        where TEntry : Entry
    {
        new Task<InsertBatchEntryValidationIssueResolverResult<TEntry>> ResolveAsync(InsertBatchEntryValidationResult<TEntry> validationResult, CancellationToken cancellationToken);
    }

    interface IInsertBatchValidationIssueResolver<TEntry> where TEntry : Entry
    {
        /// <summary>
        /// The strategy is an argument of each call rather than a dependency, so one resolver can
        /// apply different strategies.
        /// </summary>
        Task<InsertBatchEntryValidationIssueResolverResult<TEntry>> ResolveAsync(InsertBatchEntryValidationResult<TEntry> validationResult, IInsertBatchValidationIssueResolverStrategy<TEntry> strategy, CancellationToken cancellationToken);
    }
}
