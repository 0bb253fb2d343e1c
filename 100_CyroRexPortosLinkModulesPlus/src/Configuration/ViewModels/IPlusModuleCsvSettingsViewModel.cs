/*
 * Editable switches that turn CSV export and CSV import on or off independently.
 */
namespace CyroRex.Portos.Link.Modules.Plus.Configuration.ViewModels;

internal interface IPlusModuleCsvSettingsViewModel
{
    bool IsExportEnabled { get; set; }

    bool IsImportEnabled { get; set; }
}
