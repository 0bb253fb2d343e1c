/*
 * Wraps a real data store cache behind an on/off switch. While disabled, which is the starting
 * state, Model, QueryResult and QueryCountResult return no-op caches that store nothing and report
 * every lookup as a miss, so callers use one code path either way. Setting Enabled only swaps
 * which cache these properties read from. The real cache is neither cleared nor touched by the
 * switch, so entries stored before a disable are visible again after re-enabling.
 */
using CyroRex.Data;
using CyroRex.Data.Querying;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal class ManagedDataStoreCache<TKey, TModel> : IManagedDataStoreCache<TKey, TModel>
    where TModel : class, IModel<TKey>
{
    #region Members

    private readonly DataStoreCache<TKey, TModel> cache;
    private readonly VoidDataStoreCaching voidCache = new();
    private DataStoreCache<TKey, TModel> currentCache;
    private bool enabled;

    #endregion

    #region Constructors

    public ManagedDataStoreCache(DataStoreCache<TKey, TModel> caching)
    {
        cache = caching ?? throw new ArgumentNullException(nameof(caching));
        // Starts on the no-op cache because enabled defaults to false. The two must agree, or
        // Model would serve real data while Enabled reports false.
        currentCache = voidCache;
    }

    #endregion

    #region Properties

    public bool Enabled
    {
        get => enabled;
        set
        {
            // Skipping an unchanged value keeps OnEnabledChanged from running on repeated sets.
            if (value == enabled)
                return;

            enabled = value;
            OnEnabledChanged(value);
        }
    }

    /// <summary>
    /// Read on every access, so a reference to Model taken before a toggle keeps pointing at the
    /// cache that was current then.
    /// </summary>
    public IDataStoreModelCache<TKey, TModel> Model => currentCache.Model;

    public IDataStoreQueryResultCache<TKey, TModel> QueryResult => currentCache.QueryResult;

    public IDataStoreQueryCountResultCache QueryCountResult => currentCache.QueryCountResult;

    #endregion

    #region Main

    private void OnEnabledChanged(bool enabled)
    {
        currentCache = enabled ? cache : voidCache;
    }

    #endregion

    #region Nested types

    private class VoidDataStoreCaching : DataStoreCache<TKey, TModel>
    {
        public VoidDataStoreCaching() : base(new VoidDataStoreModelCacheService(), new VoidDataStoreQueryResultCacheService(), VoidDataStoreQueryCountResultCacheService.Instance)
        {
        }
    }

    private class VoidDataStoreModelCacheService : IDataStoreModelCache<TKey, TModel>
    {
        public bool TryGet(TKey key, [NotNullWhen(true)] out TModel? value)
        {
            value = default;
            return false;
        }

        /// <summary>
        /// Returns false to signal that nothing was stored, the same answer the memory model cache
        /// gives when it rejects a model that is not newer.
        /// </summary>
        public bool Set(TModel value)
        {
            return false;
        }

        public bool TryRemove(TKey key, [NotNullWhen(true)] out TModel? model)
        {
            model = default;
            return false;
        }

        public void Clear()
        {
            // empty on purpose
        }
    }

    private class VoidDataStoreQueryResultCacheService : IDataStoreQueryResultCache<TKey, TModel>
    {
        public bool TryGet(string key, [NotNullWhen(true)] out QueryResult<TModel>? value)
        {
            value = default;
            return false;
        }

        public void Set(string key, QueryResult<TModel> value)
        {
            // empty on purpose
        }

        public bool TryRemove(string key, [NotNullWhen(true)] out QueryResult<TModel>? value)
        {
            value = default;
            return false;
        }

        public void Clear()
        {
            // empty on purpose
        }

        public int RemoveResultsWithModelId(TKey modelId)
        {
            return 0;
        }
    }

    private class VoidDataStoreQueryCountResultCacheService : IDataStoreQueryCountResultCache
    {
        /// <summary>
        /// A static in a type nested inside a generic class exists once per TKey/TModel
        /// combination, so each closed ManagedDataStoreCache shares one such instance.
        /// </summary>
        public static VoidDataStoreQueryCountResultCacheService Instance { get; } = new();

        public bool TryGet(string key, [NotNullWhen(true)] out QueryCountResult? value)
        {
            value = default;
            return false;
        }

        public void Set(string key, QueryCountResult value)
        {
            // empty on purpose
        }

        public bool TryRemove(string key, [NotNullWhen(true)] out QueryCountResult? value)
        {
            value = default;
            return false;
        }

        public void Clear()
        {
            // empty on purpose
        }
    }

    #endregion
}
