/*
 * Adds query-driven reads to the base repository. Each method opens a table over the model,
 * applies every expression of the given query as a chained Where, and runs the result through
 * ExecuteAsync. CountAsync feeds ExistsAsync, and the short GetAllAsync forwards to the paged one
 * with no limits.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Infrastructure.Storage.Data
{
    /// <summary>
    /// Additional functionality linked to the query model.
    /// </summary>
    internal abstract class QueryableRepository<TModel, TQuery> : Repository<TModel>
        where TModel : class, IRepositoryModel<int>, new()
        where TQuery : Query<TModel>
    {
        public QueryableRepository(string filePath, byte[] key)
            : base(filePath, key)
        { }

        public Task<int> CountAsync(TQuery query, CancellationToken cancellationToken)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            // Cancellation is checked once, before the work is queued. The token is not handed to
            // the database call.
            cancellationToken.ThrowIfCancellationRequested();

            return ExecuteAsync(conn =>
            {
                var q = conn.Table<TModel>();
                foreach (var expression in query.Expressions)
                {
                    q = q.Where(expression);
                }

                return q.CountAsync();
            });
        }

        public async Task<bool> ExistsAsync(TQuery query, CancellationToken cancellationToken)
        {
            // Counts all matching rows and reports true for any count above zero.
            return await CountAsync(query, cancellationToken).ConfigureAwait(false) > 0;
        }

        /// <summary>
        /// Retrieves all entries conforming the specified query.
        /// </summary>
        /// <exception cref="ArgumentNullException">Query is null.</exception>
        public Task<IReadOnlyList<TModel>> GetAllAsync(TQuery query, CancellationToken cancellationToken)
        {
            // Skip 0 and take null mean no paging, so every matching row is returned.
            return GetAllAsync(query, 0, null, cancellationToken);
        }

        /// <summary>
        /// Retrieves entries conforming the specified query with their count restricted with skip and take limiting parameters.
        /// </summary>
        /// <exception cref="ArgumentNullException">Query is null.</exception>
        public async Task<IReadOnlyList<TModel>> GetAllAsync(
            TQuery query,
            int skip,
            int? take,
            CancellationToken cancellationToken)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            cancellationToken.ThrowIfCancellationRequested();

            return await ExecuteAsync(conn =>
            {
                var q = conn.Table<TModel>();
                foreach (var expression in query.Expressions)
                {
                    q = q.Where(expression);
                }

                // Only a positive skip is applied, so zero or a negative value skips nothing.
                if (skip > 0)
                {
                    q = q.Skip(skip);
                }

                // A take of 0 is still applied and returns an empty list. With skip 20 and take
                // 10, the result is matches 21 to 30 in whatever order the query yields them,
                // since no ordering is added here.
                if (take != null)
                {
                    q = q.Take(take.Value);
                }

                return q.ToListAsync();
            }).ConfigureAwait(false);
        }
    }
}
