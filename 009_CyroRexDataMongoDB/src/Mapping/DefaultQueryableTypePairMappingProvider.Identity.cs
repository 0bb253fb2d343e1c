/*
 * Identity mapping provider for a single model type. Its queryable mapping returns the given query
 * unchanged, because source and target types are the same.
 */
using System.Linq;
using CyroRex.Data.Mapping;

namespace CyroRex.Data.MongoDB.Mapping
{
    public class DefaultQueryableTypePairMappingProvider<TModel> : DefaultTypePairMappingProvider<TModel>, IQueryableTypePairMappingProvider<TModel, TModel>
        where TModel : class
    {
        public IQueryable<TModel> Map(IQueryable<TModel> queryable)
        {
            return queryable;
        }
    }
}
