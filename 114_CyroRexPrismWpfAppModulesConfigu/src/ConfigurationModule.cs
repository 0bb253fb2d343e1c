/*
 * Hooks the configuration module into a Prism app when it initializes. It adds a region behavior,
 * registers a settings entry in the app menu, and attaches a banner view to
 * "SettingsBannerRegion". When a footer logo type is configured, it also attaches that view to
 * "SettingsFooterRegion". OnInitialized reads the static Options, so they must be set before the
 * module initializes.
 */
using CyroRex.PrismWpfApp.Abstractions.Services.AppMenu;
using CyroRex.PrismWpfApp.Modules.Configuration.Behaviors;
using CyroRex.PrismWpfApp.Modules.Configuration.AppMenuItems;
using CyroRex.PrismWpfApp.Modules.Configuration.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System.Security;
using CyroRex.PrismWpfApp.Abstractions.Configuration;

namespace CyroRex.PrismWpfApp.Modules.Configuration;

/// <remarks>
/// Must be internal (according to Prism help: PRISM0005)
/// </remarks>
/// <inheritdoc cref="IModule"/>
internal sealed partial class ConfigurationModule : IModule
{
	/// <summary>
	/// Static, so one instance is shared by every user of the module; it starts as a new, empty
	/// options object.
	/// </summary>
	internal static ConfigurationModuleOptions Options { get; set; } = new();

	/// <inheritdoc cref="IModule.OnInitialized(IContainerProvider)"/>
	public void OnInitialized(IContainerProvider containerProvider)
	{
		var regionBehaviorFactory = containerProvider.Resolve<IRegionBehaviorFactory>();
		regionBehaviorFactory.AddIfMissing<AppModuleSettingsFormsAwareRegionBehavior>();

		var appMenuRegistry = containerProvider.Resolve<IAppMenuRegistry>();
		appMenuRegistry.AddItem<SettingsAppMenuItem>();

		var regionManager = containerProvider.Resolve<IRegionManager>();

		// Banner: Pôvodné nastavenia na prevzatie...
		regionManager.RegisterViewWithRegion(
			regionName: "SettingsBannerRegion",
			viewType: typeof(LegacySettingsMigrationView));

		// Footer: Logo autora
		if (Options.FooterLogoType is not null)
		{
			regionManager.RegisterViewWithRegion(
				regionName: "SettingsFooterRegion",
				viewType: Options.FooterLogoType);
		}
	}
}

/// <summary>
/// Values read by the module through the static Options property.
/// </summary>
public sealed class ConfigurationModuleOptions
{
	public LegacySettingsMigrationOptions? LegacySettingsMigrationOptions { get; set; }

	public Type? FooterLogoType { get; set; }
}

/// <summary>
/// Settings for the legacy file: its content format, where it lives and where its backup goes.
/// </summary>
public class LegacySettingsMigrationOptions
{
	public SettingsFileContentFormat ContentFormat { get; init; }

	public string? FilePath { get; init; }

	public string? BackupFilePath { get; init; }
}
