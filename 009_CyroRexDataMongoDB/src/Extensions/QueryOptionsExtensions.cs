/*
 * Builds fresh FindOptions from QueryOptions. The sort is always applied, and paging is applied
 * only when a Pagination is present.
 */
using MongoDB.Driver;
using CyroRex.Data.Querying;
using System;

namespace CyroRex.Data.MongoDB.Extensions
{
    public static class QueryOptionsExtensions
    {
        public static FindOptions<TDocument> ToFindOptions<TDocument>(this QueryOptions opts)
        {
            var findOpts = new FindOptions<TDocument>();
            // A null opts.Sort makes this call throw ArgumentNullException.
            FindOptionsExtensions.Sort(findOpts, opts.Sort);
            if (opts.Pagination != null)
            {
                findOpts.Paginate(opts.Pagination.Value);
            }

            return findOpts;
        }
    }
}
