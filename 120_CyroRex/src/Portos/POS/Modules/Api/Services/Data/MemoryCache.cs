/*
 * Puts a lock around an LruCache sized by MemoryCacheOptions.MaxSize, so reads, writes, removals
 * and clears from concurrent callers run one at a time on the same instance.
 */
using CyroRex.Data.Caching;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal class MemoryCache<TKey, T> : ICache<TKey, T>
    where T : class
{
    private readonly LruCache<TKey, T> cache;

    public MemoryCache(MemoryCacheOptions options)
    {
        if (options is null)
            throw new ArgumentNullException(nameof(options));

        // default eviction action does nothing because there is no disposable resource
        cache = new LruCache<TKey, T>(options.MaxSize);
    }

    public void Set(TKey key, T value)
    {
        lock (cache)
        {
            cache.Set(key, value);
        }
    }

    public bool TryGet(TKey key, [NotNullWhen(true)] out T? value)
    {
        lock (cache)
        {
            return cache.TryGet(key, out value);
        }
    }

    public bool TryRemove(TKey key, [NotNullWhen(true)] out T? value)
    {
        lock (cache)
        {
            return cache.TryRemove(key, out value);
        }
    }

    public int RemoveWhere(Func<T, bool> predicate)
    {
        lock (cache)
        {
            // Because && short-circuits, removal is tried only for entries the predicate accepts,
            // and the count includes only entries whose TryRemove succeeded. The predicate runs
            // while the lock is held.
            return cache.GetAllEntries().Count(i => predicate(i.Value) && cache.TryRemove(i.Key, out _));
        }
    }

    public void Clear()
    {
        lock (cache)
        {
            cache.Clear();
        }
    }
}
