/*
 * Contract for the settings screen: an active-aware view model that exposes the form collection
 * and commands to go back, save, and reset all settings or one section to factory settings.
 */
using CyroRex.PrismWpfApp.Modules.Configuration.Models;
using Prism;
using System.Windows.Input;

namespace CyroRex.PrismWpfApp.Modules.Configuration.ViewModels
{
    internal interface ISettingsViewModel : IActiveAware
    {
        IAppSettingsSectionFormCollection Forms { get; }

        ICommand GoBackCommand { get; }

        ICommand SaveSettingsCommand { get; }

        ICommand ResetToFactorySettingsCommand { get; }

        ICommand ResetSectionToFactorySettingsCommand { get; }
    }
}
