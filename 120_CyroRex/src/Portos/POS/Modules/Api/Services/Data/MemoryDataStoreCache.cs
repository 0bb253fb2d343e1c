/*
 * Builds a DataStoreCache whose three parts are in-memory caches, each sized from its own option
 * group in DataStoreMemoryCachingOptions. The model cache also receives an id converter that turns
 * TKey into the string key it stores under. The single-parameter variant fixes TKey to string and
 * supplies a converter that passes ids through unchanged but throws on null.
 */
using CyroRex.Data;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal class MemoryDataStoreCache<TKey, TModel> : DataStoreCache<TKey, TModel>
    where TModel : class, IModel<TKey>
{
    public MemoryDataStoreCache(DataStoreMemoryCachingOptions options, IModelIdToStringConverter<TKey> modelIdConverter)
        : base(CreateModelCache(options.ModelCache, modelIdConverter), CreateQueryResultCache(options.QueryResultCache), CreateQueryCountResultCache(options.QueryCountResultCache))
    {
    }

    private static MemoryDataStoreModelCache<TKey, TModel> CreateModelCache(DataStoreModelMemoryCacheOptions options, IModelIdToStringConverter<TKey> modelIdConverter)
    {
        return new MemoryDataStoreModelCache<TKey, TModel>(options, modelIdConverter);
    }

    private static MemoryDataStoreQueryResultCache<TKey, TModel> CreateQueryResultCache(DataStoreQueryResultMemoryCacheOptions options)
    {
        return new MemoryDataStoreQueryResultCache<TKey, TModel>(options);
    }

    private static MemoryDataStoreQueryCountResultCache CreateQueryCountResultCache(DataStoreQueryCountResultMemoryCacheOptions options)
    {
        return new MemoryDataStoreQueryCountResultCache(options);
    }
}

internal class MemoryDataStoreCache<TModel> : MemoryDataStoreCache<string, TModel>
    where TModel : class, IModel<string>
{
    public MemoryDataStoreCache(DataStoreMemoryCachingOptions options) : base(options, StringModelIdToStringConverter.Instance)
    {
    }

    #region Nested Types

    /// <summary>
    /// The constructor above uses this nested converter, not the top-level type of the same name,
    /// because name lookup finds the nested type first.
    /// </summary>
    internal class StringModelIdToStringConverter : IModelIdToStringConverter<string>
    {
        public static readonly StringModelIdToStringConverter Instance = new();

        public string Convert(string key)
        {
            return key ?? throw new InvalidOperationException("Entry with null identifier cannot be cached.");
        }

        public string ConvertBack(string key)
        {
            return key;
        }
    }

    #endregion
}
