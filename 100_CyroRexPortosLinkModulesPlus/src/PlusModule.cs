using System.Diagnostics.CodeAnalysis;
using CyroRex.Portos.Link.Modules.Plus.Configuration.Views;
using CyroRex.Portos.Link.Modules.Plus.Controllers;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace CyroRex.Portos.Link.Modules.Plus;

[SuppressMessage( "Minor Code Smell", "S3260:Non-derived \'private\' classes and records and \'readonly\' \'record struct\' types types should be \'sealed\'", Justification = "Used as prism module." )]
public sealed partial class PlusModule : IModule
{
	// Since some view data context is set via module controllers, these we resolve in module init to ensure work is done before showing views.
	public void OnInitialized( IContainerProvider container )
	{
		// Module Settings.
		var regionManager = container.Resolve<IRegionManager>();
		// Registered on initialization so the settings view appears whenever that region is shown.
		regionManager.RegisterViewWithRegion( "AppModuleSettingsRegion", typeof( PlusModuleSettingsView ) );

		// PLU web api.
		container.Resolve<PlusController>();
	}
}
