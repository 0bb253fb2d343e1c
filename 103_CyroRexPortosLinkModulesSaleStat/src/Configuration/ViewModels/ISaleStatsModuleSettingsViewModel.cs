/*
 * Contract for a view model that edits whether the module is active.
 */
namespace CyroRex.Portos.Link.Modules.SaleStats.Configuration.ViewModels;

internal interface ISaleStatsModuleSettingsViewModel
{
    bool IsModuleActive { get; set; }
}
