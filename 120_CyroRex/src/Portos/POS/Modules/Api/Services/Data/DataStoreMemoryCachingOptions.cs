/*
 * Groups the in-memory settings for the model, query-result and query-count caches; each group is
 * created once and can be edited but not replaced.
 */
namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal class DataStoreMemoryCachingOptions
{
    public DataStoreModelMemoryCacheOptions ModelCache { get; } = new DataStoreModelMemoryCacheOptions();

    public DataStoreQueryResultMemoryCacheOptions QueryResultCache { get; } = new DataStoreQueryResultMemoryCacheOptions();

    public DataStoreQueryCountResultMemoryCacheOptions QueryCountResultCache { get; } = new DataStoreQueryCountResultMemoryCacheOptions();
}
