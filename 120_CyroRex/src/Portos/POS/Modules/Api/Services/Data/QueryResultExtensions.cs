/*
 * Copies a query result by deep-cloning every item into a new list, while reusing the same Query
 * object and TotalCount.
 */
using System;
using System.Linq;

using CyroRex.Data;
using CyroRex.Data.Querying;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data {
    internal static class QueryResultExtensions {
        public static QueryResult<TModel> DeepClone<TModel>(this QueryResult<TModel> self) where TModel : class, IDeepCloneable<TModel> {
            if(self is null) throw new ArgumentNullException(nameof(self));

            var items = self.Items.Select(i => i.DeepClone()).ToList();
            return new QueryResult<TModel>(self.Query, items, self.TotalCount);
        }
    }
}
