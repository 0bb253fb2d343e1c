/*
 * Applies a Pagination to a find fluent. Skip and Limit are called only for values that are set,
 * so an unset value leaves any earlier setting in place.
 */
using MongoDB.Driver;
using CyroRex.Data.Querying;
using System.Linq;

namespace CyroRex.Data.MongoDB.Extensions
{
    public static class IFindFluentExtensions
    {
        public static IFindFluent<TModel, TProjection> Filter<TModel, TProjection>(
            this IFindFluent<TModel, TProjection> self,
            Pagination pagination)
        {
            if (pagination.Skip != null)
            {
                self.Skip((int?)pagination.Skip.Value);
            }
            if (pagination.Take != null)
            {
                self.Limit((int?)pagination.Take.Value);
            }
            return self;
        }
    }
}
