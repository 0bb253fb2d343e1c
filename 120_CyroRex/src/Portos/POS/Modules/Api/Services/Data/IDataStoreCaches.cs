using CyroRex.Data;
using CyroRex.Data.Querying;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

/// <summary>
/// Turns model ids into cache keys and back.
/// </summary>
internal interface IModelIdToStringConverter<TKey>
{
    string Convert(TKey key);

    TKey ConvertBack(string key);
}

/// <summary>
/// Models cached by id; a model older than the cached one is not stored.
/// </summary>
internal interface IDataStoreModelCache<TKey, TModel>
    where TModel : class, IModel<TKey>
{
    bool TryGet(TKey key, [NotNullWhen(true)] out TModel? value);

    bool Set(TModel value);

    bool TryRemove(TKey key, [NotNullWhen(true)] out TModel? model);

    void Clear();
}

/// <summary>
/// Query results cached by query string.
/// </summary>
internal interface IDataStoreQueryResultCache<TKey, TModel>
    where TModel : class, IModel<TKey>
{
    bool TryGet(string key, [NotNullWhen(true)] out QueryResult<TModel>? value);

    void Set(string key, QueryResult<TModel> value);

    bool TryRemove(string key, [NotNullWhen(true)] out QueryResult<TModel>? value);

    void Clear();

    /// <summary>
    /// Removes the results holding the model, returning how many were removed.
    /// </summary>
    int RemoveResultsWithModelId(TKey modelId);
}

/// <summary>
/// Query counts cached by query string.
/// </summary>
internal interface IDataStoreQueryCountResultCache
{
    bool TryGet(string key, [NotNullWhen(true)] out QueryCountResult? value);

    void Set(string key, QueryCountResult value);

    bool TryRemove(string key, [NotNullWhen(true)] out QueryCountResult? value);

    void Clear();
}

/// <summary>
/// A data store cache that can be switched off, when it caches nothing.
/// </summary>
internal interface IManagedDataStoreCache<TKey, TModel> : IDataStoreCache<TKey, TModel>
    where TModel : class, IModel<TKey>
{
    bool Enabled { get; set; }
}
