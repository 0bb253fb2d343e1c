/*
 * Extends a queryable store with a LINQ source of DTO model instances.
 */
using System.Linq;

namespace CyroRex.Data.Storage
{
    public interface IQueryableDataStore<TModel, TDtoModel>
        : IQueryableDataStore<TModel>
    {
        IQueryable<TDtoModel> GetQueryableDataSource();
    }
}
