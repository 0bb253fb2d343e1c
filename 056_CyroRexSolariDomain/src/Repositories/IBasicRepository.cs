using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Solari.Domain.Entities;

namespace CyroRex.Solari.Domain.Repositories
{
    /// <summary>
    /// Basic repository to perform common operations for an aggregate root or entity.
    /// </summary>
    /// <typeparam name="TEntity">The entity type</typeparam>
    public interface IBasicRepository<TEntity> : IReadOnlyBasicRepository<TEntity>
        where TEntity : class, IEntity
    {
        /// <summary>
        /// With autoSave false, the change may not be persisted until the surrounding unit of work
        /// saves.
        /// </summary>
        Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default);

        /// <summary>
        /// Bulk insert that takes the same autoSave rule as InsertAsync.
        /// </summary>
        Task InsertManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns the updated entity, which callers should use from then on.
        /// </summary>
        Task<TEntity> UpdateAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default);

        Task UpdateManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default);

        /// <summary>
        /// autoSave has the same meaning as for InsertAsync.
        /// </summary>
        Task DeleteAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default);

        Task DeleteManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Basic repository to perform common operations for an aggregate root or entity.
    /// </summary>
    /// <typeparam name="TEntity">The entity type</typeparam>
    /// <typeparam name="TKey">The entity primary key type</typeparam>
    public interface IBasicRepository<TEntity, TKey> : IBasicRepository<TEntity>, IReadOnlyBasicRepository<TEntity, TKey>
        where TEntity : class, IEntity<TKey>
    {
        /// <summary>
        /// Deletes by key, with no need to load the entity first.
        /// </summary>
        Task DeleteAsync(TKey id, bool autoSave = false, CancellationToken cancellationToken = default);

        /// <summary>
        /// Bulk delete by keys, taking the same autoSave rule as DeleteAsync.
        /// </summary>
        Task DeleteManyAsync(IEnumerable<TKey> ids, bool autoSave = false, CancellationToken cancellationToken = default);
    }
}
