/*
 * In-memory settings for the cache that holds query results.
 */
namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal class DataStoreQueryResultMemoryCacheOptions : DataStoreMemoryCacheOptions
{
}
