/*
 * Exposes the module's settings to readers as a single flag: whether the module is active.
 */
namespace CyroRex.Portos.Link.Modules.StockItemStats.Configuration.Models;

internal interface IStockItemStatsModuleSettings
{
	bool IsActive { get; }
}
