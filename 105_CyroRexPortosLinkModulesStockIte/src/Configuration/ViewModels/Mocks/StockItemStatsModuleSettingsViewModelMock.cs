/*
 * Fixed-state implementation of the settings view model, with the module shown as active.
 */
namespace CyroRex.Portos.Link.Modules.StockItemStats.Configuration.ViewModels.Mocks;

internal sealed class StockItemStatsModuleSettingsViewModelMock : IStockItemStatsModuleSettingsViewModel
{
	public bool IsModuleActive { get; set; } = true;
}
