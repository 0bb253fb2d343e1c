/*
 * Declares read-only repository queries: the base interface lists and counts entities, and the
 * keyed one adds lookups by id. The two FindAsync overloads pick related data either by a flag or
 * by a callback that configures an IIncludeBuilder.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Solari.Domain.Entities;

namespace CyroRex.Solari.Domain.Repositories
{
    public interface IReadOnlyBasicRepository<TEntity> : IRepository
        where TEntity : class, IEntity
    {
        /// <summary>
        /// Lists load without details by default, whereas GetAsync and FindAsync default
        /// includeDetails to true.
        /// </summary>
        Task<List<TEntity>> GetListAsync(bool includeDetails = false, CancellationToken cancellationToken = default);

        Task<long> GetCountAsync(CancellationToken cancellationToken = default);
    }

    public interface IReadOnlyBasicRepository<TEntity, TKey> : IReadOnlyBasicRepository<TEntity>
        where TEntity : class, IEntity<TKey>
    {
        Task<TEntity> FindAsync(TKey id, Action<IIncludeBuilder<TEntity>> configureInclude, CancellationToken cancellationToken = default);

        Task<TEntity> GetAsync(TKey id, bool includeDetails = true, CancellationToken cancellationToken = default);

        Task<TEntity> FindAsync(TKey id, bool includeDetails = true, CancellationToken cancellationToken = default);
    }
}
