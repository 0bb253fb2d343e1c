/*
 * Defines the main menu entry that navigates to the dashboard view. Through its base class the
 * entry is tied to the authentication manager and region manager, and its constructor sets the
 * title, icon, sort position and relative target Uri.
 */
using System;
using System.Windows.Controls;
using CyroRex.Portos.Link.Business.Services.DashboardMenu;
using CyroRex.Portos.Link.Modules.Dashboard.Navigation;
using CyroRex.PrismWpfApp.Abstractions.Services.AppMenu;
using MaterialDesignThemes.Wpf;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Shared.AppMenuItems;
using Prism.Regions;

namespace CyroRex.Portos.Link.Modules.Dashboard.AppMenuItems;

internal sealed class DashboardAppMenuItem : AuthRequiredNavigationAppMenuItem
{
	public DashboardAppMenuItem(IAuthManager authManager, IRegionManager regionManager) : base(authManager, regionManager)
	{
		Title = "Domov";
		// The icon is stored as the enum member's name, because ToString on the enum value gives a
		// string.
		PackIconKind = MaterialDesignThemes.Wpf.PackIconKind.FingerprintOff.ToString();
		SortHint = 1;
		// The relative Uri uses the same view name that DashboardModule registers for navigation,
		// so the two must stay equal.
		Uri = new(ViewNames.DashboardView, UriKind.Relative);
	}

	/// <summary>
	/// A get-only override, so the title can only be set in the constructor.
	/// </summary>
	public override string Title { get; }
}
