/*
 * Extends the basic read-only repository with queryable access. WithDetailsAsync and
 * GetQueryableAsync return IQueryable sources asynchronously, so callers can compose further LINQ
 * before it runs, and GetListAsync gains an overload that filters by predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Solari.Domain.Entities;

namespace CyroRex.Solari.Domain.Repositories
{
    public interface IReadOnlyRepository<TEntity> : IReadOnlyBasicRepository<TEntity> 
        where TEntity : class, IEntity
    {
        Task<IQueryable<TEntity>> WithDetailsAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// The selectors name the related properties to load with each entity.
        /// </summary>
        Task<IQueryable<TEntity>> WithDetailsAsync(Expression<Func<TEntity, object>>[] propertySelectors, CancellationToken cancellationToken = default);

        Task<IQueryable<TEntity>> GetQueryableAsync(CancellationToken cancellationToken = default);

        Task<List<TEntity>> GetListAsync(Expression<Func<TEntity, bool>> predicate,
            bool includeDetails = false,
            CancellationToken cancellationToken = default);
    }    
}
