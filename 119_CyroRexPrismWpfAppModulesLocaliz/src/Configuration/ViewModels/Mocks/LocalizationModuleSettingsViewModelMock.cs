/*
 * Stands in for the settings view model with fixed data: one culture option and Culture preset to
 * match it, as a plain auto-property that does not go through SetProperty.
 */
using CyroRex.PrismWpfApp.Core.Controls;
using CyroRex.PrismWpfApp.Core.Mvvm;

namespace CyroRex.PrismWpfApp.Modules.Localization.Configuration.ViewModels.Mocks;

internal class LocalizationModuleSettingsViewModelMock : ViewModelBase, ILocalizationModuleSettingsViewModel
{
    public LocalizationModuleSettingsViewModelMock()
        : base(null!)
    {
        Culture = "sk-SK";

        CultureOptions = new List<ComboBoxOption>
        {
            new("sk-SK", "Slovenčina"),
        };
    }

    public string Culture { get; set; }
    public IReadOnlyList<ComboBoxOption> CultureOptions { get; }
}
