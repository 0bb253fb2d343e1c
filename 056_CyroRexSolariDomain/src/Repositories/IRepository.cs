/*
 * Combines the read-only and basic write repositories and adds predicate-based lookup and deletion
 * for entities without a typed key. FindAsync and GetAsync default includeDetails to true, and the
 * include-builder overload configures related data explicitly.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Solari.Domain.Entities;

namespace CyroRex.Solari.Domain.Repositories
{
    public interface IRepository<TEntity> : IReadOnlyRepository<TEntity>, IBasicRepository<TEntity>
        where TEntity : class, IEntity
    {
        Task<TEntity> FindAsync(
            Expression<Func<TEntity, bool>> predicate,
            Action<IIncludeBuilder<TEntity>> configureInclude,
            CancellationToken cancellationToken = default);

        Task<TEntity> FindAsync(
            Expression<Func<TEntity, bool>> predicate,
            bool includeDetails = true,
            CancellationToken cancellationToken = default);

        Task<TEntity> GetAsync(
            Expression<Func<TEntity, bool>> predicate,
            bool includeDetails = true,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Deletes the entities that match a predicate; as with the other writes, autoSave defaults
        /// to false.
        /// </summary>
        Task DeleteAsync(
            Expression<Func<TEntity, bool>> predicate,
            bool autoSave = false,
            CancellationToken cancellationToken = default);
    }
}
