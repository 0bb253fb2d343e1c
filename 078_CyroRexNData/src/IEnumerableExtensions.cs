/*
 * Runs an in-memory query over a sequence: filter, sort, count, page and include in that order,
 * then wraps the materialized page, the options and the total in a QueryResult.
 */
using System.Collections.Generic;
using System.Linq;

using CyroRex.Data.Querying;

namespace CyroRex.NData
{
    public static class IEnumerableExtensions
    {
        #region Public Methods

        public static IQueryResult<T> Query<T>(this IEnumerable<T> self, IQueryOptions<T> queryOpts, IncludeDelegate<T> include)
            where T : class
        {
            if(self == null)
                throw new System.ArgumentNullException(nameof(self));

            if(queryOpts == null)
                throw new System.ArgumentNullException(nameof(queryOpts));

            if(include == null)
                throw new System.ArgumentNullException(nameof(include));

            if(queryOpts.Filter != null)
                self = self.Where(queryOpts.Filter.Filter);

            self = self.Sort(queryOpts.Sort);
            // Counted after filtering and sorting but before paging, so totalCount is the number
            // of all matches, not the size of the returned page.
            long totalCount = self.LongCount();

            if(queryOpts.Pagination.HasValue)
                self = self.Paginate(queryOpts.Pagination.Value);

            self.Include(queryOpts.Include, include);
            var list = self.ToList();
            return new QueryResult<T>(queryOpts, list, totalCount);
        }

        #endregion
    }
}
