/*
 * Mock view model holding a settable module flag that starts as true.
 */
namespace CyroRex.Portos.Link.Modules.SaleStats.Configuration.ViewModels.Mocks;

internal sealed class SaleStatsModuleSettingsViewModelMock :
    ISaleStatsModuleSettingsViewModel
{
    public bool IsModuleActive { get; set; } = true;
}
