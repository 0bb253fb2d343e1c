/*
 * Binding surface of the settings form: one editable flag that switches the module on or off.
 */
namespace CyroRex.Portos.Link.Modules.StockItemStats.Configuration.ViewModels;

internal interface IStockItemStatsModuleSettingsViewModel
{
	bool IsModuleActive { get; set; }
}
