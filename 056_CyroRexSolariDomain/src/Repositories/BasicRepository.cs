/*
 * Adds key-based lookup and deletion on top of the entity repository. Subclasses provide the
 * FindAsync overloads. GetAsync wraps each one and turns a null result into
 * EntityNotFoundException, which carries the entity type and id. Deleting by id first loads the
 * entity, returns quietly when it is missing, and otherwise hands it to the entity overload of
 * DeleteAsync.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Solari.Auditing;
using CyroRex.Solari.Domain.Entities;
using CyroRex.Solari.Uow;

namespace CyroRex.Solari.Domain.Repositories;

public abstract class BasicRepository<TEntity, TKey> : BasicRepository<TEntity>
    where TEntity : class, IEntity<TKey>
{
    public abstract Task<TEntity> FindAsync(
        TKey id,
        bool includeDetails = true,
        CancellationToken cancellationToken = default);

    public abstract Task<TEntity> FindAsync(
        TKey id,
        System.Action<IIncludeBuilder<TEntity>> configureInclude,
        CancellationToken cancellationToken = default);

    public virtual async Task<TEntity> GetAsync(
        TKey id,
        bool includeDetails = true,
        CancellationToken cancellationToken = default)
    {
        var entity = await FindAsync(id, includeDetails, cancellationToken)
            .ConfigureAwait(false);

        if (entity == null)
            throw new EntityNotFoundException(typeof(TEntity), id);

        return entity;
    }

    public virtual async Task<TEntity> GetAsync(
        TKey id,
        System.Action<IIncludeBuilder<TEntity>> configureInclude,
        CancellationToken cancellationToken = default)
    {
        var entity = await FindAsync(id, configureInclude, cancellationToken)
            .ConfigureAwait(false);

        if (entity == null)
            throw new EntityNotFoundException(typeof(TEntity), id);

        return entity;
    }

    public virtual async Task DeleteAsync(
        TKey id,
        bool autoSave = false,
        CancellationToken cancellationToken = default)
    {
        // Keeps the default includeDetails of true, so the entity is loaded with details before
        // removal.
        var entity = await FindAsync(id, cancellationToken: cancellationToken)
            .ConfigureAwait(false);

        if (entity == null)
            return;

        await DeleteAsync(entity, autoSave, cancellationToken);
    }

    public virtual async Task DeleteManyAsync(
        IEnumerable<TKey> ids,
        bool autoSave = false,
        CancellationToken cancellationToken = default)
    {
        // Each id is deleted with autoSave false, and one save follows when requested; ids that
        // find nothing are skipped.
        foreach (var id in ids)
            await DeleteAsync(id, false, cancellationToken)
                .ConfigureAwait(false);

        if (autoSave)
            await SaveChangesAsync(cancellationToken)
                .ConfigureAwait(false);
    }
}
