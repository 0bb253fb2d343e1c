/*
 * Marker base for in-memory cache options; it adds no settings.
 */
namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal abstract class DataStoreMemoryCacheOptions : DataStoreCacheOptions
{
}
