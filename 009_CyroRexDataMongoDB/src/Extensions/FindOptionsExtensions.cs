/*
 * Writes the library's sort and paging options into a driver FindOptions and returns the same
 * instance, so calls can be chained.
 */
using MongoDB.Driver;
using CyroRex.Data.Querying;
using CyroRex.Reflection.Extensions;
using System;
using System.Linq;

namespace CyroRex.Data.MongoDB.Extensions
{
    public static class FindOptionsExtensions
    {
        public static FindOptions<T, T> Sort<T>(
            this FindOptions<T, T> self,
            ISortOptions sortOpts)
        {
            if (sortOpts == null)
            {
                throw new ArgumentNullException(nameof(sortOpts));
            }
            if (!typeof(T).IsAssignableTo(sortOpts.ModelType))
            {
                throw new InvalidOperationException("Model type mismatch.");
            }

            // Options are combined in enumeration order, so the first option is the primary sort
            // key. For example, Name ascending then Age descending becomes {Name: 1, Age: -1}.
            var options = sortOpts.Select(i => i.ToSortDefinition<T>());
            var mongoOrder = Builders<T>.Sort.Combine(options);
            self.Sort = mongoOrder;

            return self;
        }

        public static FindOptions<T, T> Paginate<T>(
            this FindOptions<T, T> self,
            Pagination paginationOpts)
        {
            // Both values are assigned even when they are null, so a pagination with no Take
            // clears any Limit set earlier.
            self.Skip = (int?)paginationOpts.Skip;
            self.Limit = (int?)paginationOpts.Take;

            return self;
        }
    }
}
