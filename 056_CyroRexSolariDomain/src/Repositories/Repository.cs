/*
 * Full repository base that adds operations driven by a predicate: loading with related data, and
 * finding, getting and deleting by predicate. The parameterless WithDetailsAsync returns the plain
 * queryable, so it adds nothing unless a subclass overrides it. GetAsync(predicate) wraps
 * FindAsync(predicate) and throws EntityNotFoundException when nothing matches. That exception
 * carries only the entity type, since there is no id to report.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Solari.Domain.Entities;

namespace CyroRex.Solari.Domain.Repositories;

public abstract class Repository<TEntity, TKey> : 
    BasicRepository<TEntity, TKey>, 
    IRepository<TEntity, TKey>
    where TEntity : class, IEntity<TKey>
{
    public virtual Task<IQueryable<TEntity>> WithDetailsAsync(
        CancellationToken cancellationToken = default) => 
            GetQueryableAsync(cancellationToken);

    public abstract Task<IQueryable<TEntity>> WithDetailsAsync(
        Expression<System.Func<TEntity, object>>[] propertySelectors,
        CancellationToken cancellationToken = default);

    public abstract Task<TEntity> FindAsync(
        Expression<System.Func<TEntity, bool>> predicate,
        System.Action<IIncludeBuilder<TEntity>> configureInclude,
        CancellationToken cancellationToken = default);

    public abstract Task<TEntity> FindAsync(
        Expression<System.Func<TEntity, bool>> predicate,
        bool includeDetails = true,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Not virtual, unlike the key-based GetAsync overloads, so subclasses change its behaviour
    /// only through FindAsync.
    /// </summary>
    public async Task<TEntity> GetAsync(
        Expression<System.Func<TEntity, bool>> predicate,
        bool includeDetails = true,
        CancellationToken cancellationToken = default)
    {
        var entity = await FindAsync(predicate, includeDetails, cancellationToken)
            .ConfigureAwait(false);

        if (entity == null)
            throw new EntityNotFoundException(typeof(TEntity));

        return entity;
    }

    public abstract Task DeleteAsync(
        Expression<System.Func<TEntity, bool>> predicate,
        bool autoSave = false,
        CancellationToken cancellationToken = default);
}
