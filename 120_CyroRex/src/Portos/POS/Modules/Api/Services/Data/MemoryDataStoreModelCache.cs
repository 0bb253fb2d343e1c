/*
 * Caches models in memory under string keys produced by an id converter, so any TKey maps onto one
 * MemoryCache<string, TModel> sized from the model cache options. Set refuses to replace a cached
 * model that carries a version with an incoming versioned model that is not newer. Lookups and
 * removals convert the id the same way before they touch the store, and the string overload of
 * TryGet skips the conversion.
 */
using CyroRex.Data;
using CyroRex.Portos.Core.Models;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal class MemoryDataStoreModelCache<TKey, TModel> : IDataStoreModelCache<TKey, TModel>
    where TModel : class, CyroRex.Data.IModel<TKey>
{
    private readonly MemoryCache<string, TModel> cache;
    private readonly IModelIdToStringConverter<TKey> modelIdConverter;

    public MemoryDataStoreModelCache(DataStoreModelMemoryCacheOptions options, IModelIdToStringConverter<TKey> modelIdConverter)
    {
        if (options is null)
            throw new ArgumentNullException(nameof(options));

        MemoryCacheOptions memoryCachingOptions = new()
        {
            MaxSize = options.MaxSize
        };
        cache = new MemoryCache<string, TModel>(memoryCachingOptions);

        this.modelIdConverter = modelIdConverter ?? throw new ArgumentNullException(nameof(modelIdConverter));
    }

    public bool Set(TModel model)
    {
        if (model is null)
            throw new ArgumentNullException(nameof(model));

        // The id is converted before the version check, so a null string id throws
        // InvalidOperationException from the string converter and nothing is cached.
        TKey modelId = model.GetId();

        string key = modelIdConverter.Convert(modelId);

        // check if cached version is newer
        if (model is IVersionableObject versionable && TryGet(key, out TModel? cachedValue))
        {
            // do not cache if the cached version is newer
            if (cachedValue is IVersionableObject cachedComparable && !versionable.IsNewerThan(cachedComparable))
                return false;
        }

        cache.Set(key, model);

        return true;
    }

    public bool TryGet(TKey key, [NotNullWhen(true)] out TModel? value)
    {
        string convertedId = modelIdConverter.Convert(key);
        return TryGet(convertedId, out value);
    }

    public bool TryGet(string key, [NotNullWhen(true)] out TModel? value)
    {
        return cache.TryGet(key, out value);
    }

    public bool TryRemove(TKey key, [NotNullWhen(true)] out TModel? value)
    {
        string convertedId = modelIdConverter.Convert(key);
        return cache.TryRemove(convertedId, out value);
    }

    public void Clear()
    {
        cache.Clear();
    }
}
