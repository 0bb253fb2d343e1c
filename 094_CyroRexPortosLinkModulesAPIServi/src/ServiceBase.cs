/*
 * Provides a shared loop that loads a complete filtered result set in pages, sorted by one
 * property, through a fetch delegate supplied by the caller. It reports progress after each page.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Data.Querying;
using CyroRex.NData;

namespace CyroRex.Portos.Link.Modules.API.Services {
    public abstract class ServiceBase {

        protected async Task<IReadOnlyList<TModel>> GetAllAsync<TQuery, TFilter, TModel>(TFilter filter, string sortPropertyName, int pageSize, IProgress<LoadProgressContext> progress, Func<TQuery, CancellationToken,Task<QueryResult<TModel>>> getDataDelegate, CancellationToken cancellationToken)
            where TQuery: NData.QueryOptions<TFilter, TModel>, new()
            where TFilter: QueryFilter<TModel>, IEquatable<TFilter>
            where TModel: class {

            if (pageSize == 0) {
                throw new ArgumentOutOfRangeException(nameof(pageSize), "Positive non-zeor value expected.");
            }

            var result = new List<TModel>();

            var query = new TQuery();
            // A fixed ascending sort is applied so that successive offset pages follow one order.
            // The same query object is reused, and only its pagination changes each round.
            query.Sort.Add(new SortOption(typeof(TModel), sortPropertyName, SortOrder.Ascending));
            query.Filter = filter;

            int loadedCount = 0;
            var hasMoreData = true;

            do {
                query.Pagination = new Data.Pagination(loadedCount, pageSize);
                var data = await getDataDelegate(query, cancellationToken).ConfigureAwait(false);

                int acquiredCount = (int)data.Count;
                long totalCount = (long)data.TotalCount;
                loadedCount += acquiredCount;

                result.AddRange(data.Items);
                progress?.Report(new LoadProgressContext(loadedCount, (int)totalCount));

                // Example: a total of 250 with pageSize 100 gives offsets 0, 100 and 200; after
                // the third page loadedCount equals 250 and continue falls through to the false
                // loop condition. An empty page also ends the loop, while a loaded count above the
                // total throws.
                if (acquiredCount == 0 || loadedCount == totalCount) {
                    hasMoreData = false;
                    continue;
                }

                if (loadedCount > totalCount) {
                    throw new InvalidOperationException("Unexpected count in multipart data loading.");
                }

            } while (hasMoreData);

            return result;
        }


    }
}
