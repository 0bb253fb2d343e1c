/*
 * Serialized form of the module settings, where IsActive may be missing. When it is missing and
 * the value is read through the interface, it falls back to true.
 */
namespace CyroRex.Portos.Link.Modules.StockItemStats.Configuration.Models;

internal sealed class StockItemStatsModuleSettingsDto : IStockItemStatsModuleSettings
{
	public const bool IsActiveFallbackValue = true;

	public bool? IsActive { get; set; }

	bool IStockItemStatsModuleSettings.IsActive => IsActive ?? IsActiveFallbackValue;
}
