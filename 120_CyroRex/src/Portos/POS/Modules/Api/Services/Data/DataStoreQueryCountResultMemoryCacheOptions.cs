/*
 * In-memory settings for the cache that holds query count results.
 */
namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal class DataStoreQueryCountResultMemoryCacheOptions : DataStoreMemoryCacheOptions
{
}
