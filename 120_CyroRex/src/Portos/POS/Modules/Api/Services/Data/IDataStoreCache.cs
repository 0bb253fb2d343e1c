/*
 * Exposes a data store's model, query-result and query-count caches, and gives a default method
 * that empties all three in turn.
 */
using CyroRex.Data;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal interface IDataStoreCache<TKey, TModel>
    where TModel : class, IModel<TKey>
{
    IDataStoreModelCache<TKey, TModel> Model { get; }

    IDataStoreQueryResultCache<TKey, TModel> QueryResult { get; }

    IDataStoreQueryCountResultCache QueryCountResult { get; }

    void ClearAll()
    {
        Model.Clear();
        QueryResult.Clear();
        QueryCountResult.Clear();
    }
}
