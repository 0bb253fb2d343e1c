using CyroRex.PrismWpfApp.Modules.Configuration.LegacySettingsMigration;
using CyroRex.PrismWpfApp.Modules.Configuration.Models;
using CyroRex.PrismWpfApp.Modules.Configuration.Navigation;
using CyroRex.PrismWpfApp.Modules.Configuration.ViewModels;
using CyroRex.PrismWpfApp.Modules.Configuration.Views;
using Prism.Ioc;

namespace CyroRex.PrismWpfApp.Modules.Configuration;

internal sealed partial class ConfigurationModule
{
	/// <inheritdoc cref="Prism.Modularity.IModule.RegisterTypes(IContainerRegistry)"/>
	public void RegisterTypes(IContainerRegistry containerRegistry)
	{
		containerRegistry.RegisterForNavigation<SettingsView, SettingsViewModel>(ViewNames.SettingsView);
		containerRegistry.RegisterSingleton<IAppSettingsSectionFormCollection, AppSettingsSectionFormCollection>();

		// The banner view and the settings menu item share one migration view model.
		containerRegistry.RegisterSingleton<LegacySettingsMigrationViewModel>();
		// A factory, so the interface resolves to the concrete singleton rather than creating a
		// second instance.
		containerRegistry.RegisterSingleton<ILegacySettingsMigrationViewModel>(container => container.Resolve<LegacySettingsMigrationViewModel>());

		// Without migration options the no-op service is registered, so the migration service
		// interface always resolves.
		if (Options.LegacySettingsMigrationOptions is LegacySettingsMigrationOptions migrationOptions)
		{
			// Registered so the migration service can receive these options.
			containerRegistry.RegisterInstance(migrationOptions);
			containerRegistry.RegisterSingleton<ILegacySettingsMigrationService, LegacySettingsMigrationService>();
		}
		else
		{
			containerRegistry.RegisterSingleton<ILegacySettingsMigrationService, NoOpLegacySettingsMigrationService>();
		}
	}
}
