/*
 * Applies a Pagination to LINQ queries. A separate overload lets Mongo queryables keep their
 * IMongoQueryable type through Skip and Take.
 */
using MongoDB.Driver.Linq;
using CyroRex.Data.Querying;
using System.Linq;

namespace CyroRex.Data.MongoDB.Extensions
{
    public static class IQueryableExtensions
    {
        public static IQueryable<T> Filter<T>(
            this IQueryable<T> self,
            Pagination pagination)
        {
            // Skip runs before Take, so Skip 10 with Take 5 yields items 11 to 15; in the reverse
            // order Take would keep the first five and Skip would then drop them all. Each call
            // returns a new query, which is why self is reassigned.
            if (pagination.Skip != null)
            {
                self = self.Skip((int)pagination.Skip.Value);
            }
            if (pagination.Take != null)
            {
                self = self.Take((int)pagination.Take.Value);
            }
            return self;
        }

        public static IMongoQueryable<T> Filter<T>(
            this IMongoQueryable<T> self,
            Pagination pagination)
        {
            if (pagination.Skip != null)
            {
                self = self.Skip((int)pagination.Skip.Value);
            }
            if (pagination.Take != null)
            {
                self = self.Take((int)pagination.Take.Value);
            }
            return self;
        }
    }
}
