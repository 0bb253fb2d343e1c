/*
 * In-memory settings for the cache that holds models by id.
 */
namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal class DataStoreModelMemoryCacheOptions : DataStoreMemoryCacheOptions
{
}
