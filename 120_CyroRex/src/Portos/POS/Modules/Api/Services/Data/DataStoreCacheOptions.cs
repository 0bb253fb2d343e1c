/*
 * Settings shared by every cache: an on/off switch and a size limit.
 */
namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal abstract class DataStoreCacheOptions
{
    public bool Enabled { get; set; }
    public int MaxSize { get; set; }
}
