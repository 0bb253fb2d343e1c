/*
 * Bundles the three caches a data store uses behind IDataStoreCache: one for models by id, one for
 * query results and one for query counts. All three are fixed at construction, and subclasses
 * supply the concrete caches through this constructor.
 */
using CyroRex.Data;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal class DataStoreCache<TKey, TModel> : IDataStoreCache<TKey, TModel>
    where TModel : class, IModel<TKey>
{
    #region Constructors

    /// <summary>
    /// Every argument is required, and a null throws ArgumentNullException, so the three properties
    /// are never null afterward.
    /// </summary>
    public DataStoreCache(
        IDataStoreModelCache<TKey, TModel> modelCacheService,
        IDataStoreQueryResultCache<TKey, TModel> queryResultCacheService,
        IDataStoreQueryCountResultCache queryCountResultCacheService)
    {
        Model = modelCacheService ?? throw new ArgumentNullException(nameof(modelCacheService));
        QueryResult = queryResultCacheService ?? throw new ArgumentNullException(nameof(queryResultCacheService));
        QueryCountResult = queryCountResultCacheService ?? throw new ArgumentNullException(nameof(queryCountResultCacheService));
    }

    #endregion

    #region Properties

    public IDataStoreModelCache<TKey, TModel> Model { get; }

    public IDataStoreQueryResultCache<TKey, TModel> QueryResult { get; }

    public IDataStoreQueryCountResultCache QueryCountResult { get; }

    #endregion
}
