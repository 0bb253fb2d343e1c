/*
 * Abstract base for repositories of one entity type. Subclasses supply the queryable, single
 * insert, update and delete, lists, count and the unit-of-work manager. The base builds the batch
 * operations from the single ones. Each batch method runs the single operation for every entity in
 * order with autoSave false, then saves at most once at the end, so a batch costs one save rather
 * than one per item. Saving goes through the current unit of work and does nothing when there is
 * none.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Solari.Auditing;
using CyroRex.Solari.Domain.Entities;
using CyroRex.Solari.Uow;

// ReSharper disable once CheckNamespace
namespace CyroRex.Solari.Domain.Repositories;

public abstract class BasicRepository<TEntity> //There is no ReadOnly variant since ReadOnly repositories are not base on this.
    where TEntity : class, IEntity
{
    /// <summary>
    /// Fetched anew on every SaveChangesAsync call rather than stored by the base.
    /// </summary>
    protected abstract Task<IUnitOfWorkManager> GetUnitOfWorkManagerAsync(CancellationToken cancellationToken = default);

    public abstract Task<IQueryable<TEntity>> GetQueryableAsync(
        CancellationToken cancellationToken = default);

    public abstract Task<TEntity> InsertAsync(
        TEntity entity,
        bool autoSave = false,
        CancellationToken cancellationToken = default);

    public async virtual Task InsertManyAsync(
        IEnumerable<TEntity> entities,
        bool autoSave = false,
        CancellationToken cancellationToken = default)
    {
        // An empty sequence inserts nothing, yet autoSave still triggers a save.
        foreach (var entity in entities)
        {
            // Passing false instead of autoSave keeps each insert from saving by itself. An
            // exception partway through stops the loop before the final save is reached.
            await InsertAsync(entity, false, cancellationToken)
                .ConfigureAwait(false);
        }

        if (autoSave)
        {
            await SaveChangesAsync(cancellationToken)
                .ConfigureAwait(false);
        }
    }

    public abstract Task<TEntity> UpdateAsync(
        TEntity entity,
        bool autoSave = false,
        CancellationToken cancellationToken = default);

    public virtual async Task UpdateManyAsync(
        IEnumerable<TEntity> entities,
        bool autoSave = false,
        CancellationToken cancellationToken = default)
    {
        foreach (var entity in entities)
            await UpdateAsync(entity, false, cancellationToken)
                .ConfigureAwait(false);

        if (autoSave)
            await SaveChangesAsync(cancellationToken)
                .ConfigureAwait(false);
    }

    public abstract Task DeleteAsync(
        TEntity entity,
        bool autoSave = false,
        CancellationToken cancellationToken = default);

    public virtual async Task DeleteManyAsync(
        IEnumerable<TEntity> entities,
        bool autoSave = false, 
        CancellationToken cancellationToken = default)
    {
        foreach (var entity in entities)
            await DeleteAsync(entity, false, cancellationToken)
                .ConfigureAwait(false);

        if (autoSave)
            await SaveChangesAsync(cancellationToken)
                .ConfigureAwait(false);
    }

    protected virtual async Task SaveChangesAsync(
        CancellationToken cancellationToken = default)
    {
        var unitOfWorkManager = await GetUnitOfWorkManagerAsync(cancellationToken)
            .ConfigureAwait(false);

        // Without an active unit of work the call returns without saving, so autoSave has no
        // effect outside one.
        if (unitOfWorkManager.Current != null)
        {
            await unitOfWorkManager.Current.SaveChangesAsync(cancellationToken)
                .ConfigureAwait(false);
        }
    }

    public abstract Task<List<TEntity>> GetListAsync(
        bool includeDetails = false,
        CancellationToken cancellationToken = default);

    public abstract Task<List<TEntity>> GetListAsync(
        Expression<System.Func<TEntity, bool>> predicate,
        bool includeDetails = false,
        CancellationToken cancellationToken = default);

    public abstract Task<long> GetCountAsync(
        CancellationToken cancellationToken = default);
}
