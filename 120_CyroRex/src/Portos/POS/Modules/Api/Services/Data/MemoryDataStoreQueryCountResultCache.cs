/*
 * Stores query count results in memory under caller-supplied string keys. It copies MaxSize from
 * its option group into a lock-guarded MemoryCache and passes every call straight through.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal class MemoryDataStoreQueryCountResultCache : IDataStoreQueryCountResultCache
{
    private readonly MemoryCache<string, QueryCountResult> cache;

    public MemoryDataStoreQueryCountResultCache(DataStoreQueryCountResultMemoryCacheOptions options)
    {
        if (options is null)
            throw new ArgumentNullException(nameof(options));

        MemoryCacheOptions memoryCachingOptions = new()
        {
            MaxSize = options.MaxSize
        };

        cache = new MemoryCache<string, QueryCountResult>(memoryCachingOptions);
    }

    /// <summary>
    /// Replaces any existing entry for the same key; unlike the model cache, no version check
    /// applies.
    /// </summary>
    public void Set(string key, QueryCountResult value)
    {
        cache.Set(key, value);
    }

    public bool TryGet(string key, [NotNullWhen(true)] out QueryCountResult? value)
    {
        return cache.TryGet(key, out value);
    }

    public bool TryRemove(string key, [NotNullWhen(true)] out QueryCountResult? value)
    {
        return cache.TryRemove(key, out value);
    }

    public void Clear()
    {
        cache.Clear();
    }
}
