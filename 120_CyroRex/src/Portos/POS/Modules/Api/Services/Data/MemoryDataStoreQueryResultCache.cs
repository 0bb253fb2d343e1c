/*
 * Stores whole query results in memory under caller-supplied string keys, in a lock-guarded
 * MemoryCache sized from the query-result options. Besides get, set and remove, it can drop every
 * cached result that lists a given model id. The single-parameter subclass fixes the id type to
 * string.
 */
using CyroRex.Data;
using CyroRex.Data.Querying;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal class MemoryDataStoreQueryResultCache<TKey, TModel> : IDataStoreQueryResultCache<TKey, TModel>
    where TModel : class, IModel<TKey>
{
    private readonly MemoryCache<string, QueryResult<TModel>> cache;

    public MemoryDataStoreQueryResultCache(DataStoreQueryResultMemoryCacheOptions options)
    {
        if (options is null)
            throw new ArgumentNullException(nameof(options));

        MemoryCacheOptions memoryCachingOptions = new()
        {
            MaxSize = options.MaxSize
        };

        cache = new MemoryCache<string, QueryResult<TModel>>(memoryCachingOptions);
    }

    public void Set(string key, QueryResult<TModel> value)
    {
        cache.Set(key, value);
    }

    public bool TryGet(string key, [NotNullWhen(true)] out QueryResult<TModel>? value)
    {
        return cache.TryGet(key, out value);
    }

    public bool TryRemove(string key, [NotNullWhen(true)] out QueryResult<TModel>? value)
    {
        return cache.TryRemove(key, out value);
    }

    public void Clear()
    {
        cache.Clear();
    }

    public int RemoveResultsWithModelId(TKey modelId)
    {
        // Scans each cached result's Items and removes the result when any item's GetId() equals
        // modelId. An item with a null id never matches, because the null-conditional yields null
        // rather than true. Returns how many results were removed.
        return cache.RemoveWhere(qr => qr.Items.Any(i => i.GetId()?.Equals(modelId) == true));
    }
}

internal class MemoryDataStoreQueryResultCache<TModel> : MemoryDataStoreQueryResultCache<string, TModel>
    where TModel : class, IModel<string>
{
    public MemoryDataStoreQueryResultCache(DataStoreQueryResultMemoryCacheOptions options) : base(options)
    {
    }
}
