/*
 * Declares what the settings view binds to: the selected culture and the culture choices offered.
 */
using CyroRex.PrismWpfApp.Core.Controls;

namespace CyroRex.PrismWpfApp.Modules.Localization.Configuration.ViewModels;

internal interface ILocalizationModuleSettingsViewModel
{
    string Culture { get; set; }
    IReadOnlyList<ComboBoxOption> CultureOptions { get; }
}
