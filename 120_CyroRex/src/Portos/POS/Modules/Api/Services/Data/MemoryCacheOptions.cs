/*
 * Size limit passed to MemoryCache when it builds its store.
 */
namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal class MemoryCacheOptions
{
    public int MaxSize { get; set; }
}
