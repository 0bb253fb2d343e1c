/*
 * Base for resolvers that settle insert-batch conflicts. The sealed ApplyEntriesAsync loads the
 * stored entries behind the reported index issues through the subclass's FindExistingByIdsAsync.
 * It then hands them, with the original batch, to the subclass's ApplyEntriesAsync overload and
 * checks the returned result before passing it on.
 */
using App.RegistrationSync;
using Exchange;
using WellaLio;
using Resolution;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ConflictResolution;

internal abstract class ResolverBase<TEntity> : EntryStoreBase<TEntity>
    where TEntity : StorageEntry
{
    protected abstract Task<IReadOnlyCollection<TEntity>> FindExistingByIdsAsync(IEnumerable<int> ids, CancellationToken cancellationToken);

    protected abstract Task<OperationResult<TEntity>> ApplyEntriesAsync(IReadOnlyCollection<TEntity> original, ApplyOptions strategy, IReadOnlyCollection<TEntity> existing, CancellationToken cancellationToken);

    protected sealed override async Task<OperationResult<TEntity>> ApplyEntriesAsync(IReadOnlyCollection<TEntity> original, ApplyOptions strategy, IReadOnlyCollection<EntryIndexGroup<TEntity>> issues, CancellationToken cancellationToken)
    {
        var existing = await QueryExtensions.FindAllAsync(issues, new QueryExtensions.EntriesLoader<TEntity>(FindExistingByIdsAsync), cancellationToken).ConfigureAwait(false);
        var result = await ApplyEntriesAsync(original, strategy, existing, cancellationToken).ConfigureAwait(false);

        // Rejects a result whose EntriesToDelete, compared with the loaded existing entries
        // through EntryDiff.Create, yields any Delete entries. An empty EntriesToDelete skips the
        // diff entirely.
        if (result.EntriesToDelete.Count > 0 && EntryDiff.Create(existing, result.EntriesToDelete).Delete.Count > 0)
        {
            throw new InvalidOperationException("Invalid resolution result.");
        }

        return result;
    }

    /// <summary>
    /// Subclasses throw this for strategies they do not handle, and the message names both the
    /// strategy and TEntity.
    /// </summary>
    protected virtual Exception CreateException(ApplyOptions strategy)
    {
        return new StorageException($"An unhandled {nameof(ApplyOptions)} ({nameof(ApplyOptions)}.{strategy}) has been encountered while inserting entities of type {typeof(TEntity).Name}.");
    }
}
