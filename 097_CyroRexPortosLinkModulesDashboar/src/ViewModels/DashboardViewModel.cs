using System;
using System.ComponentModel;
using System.Windows.Data;
using CyroRex.Portos.Link.Business.Services.DashboardMenu;
using CyroRex.Portos.Link.Modules.Dashboard.Services;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Navigation;
using Prism.Ioc;

namespace CyroRex.Portos.Link.Modules.Dashboard.ViewModels;

/// <summary>
/// Supplies the dashboard with a sorted, filtered view of the shared tile collection and gives the
/// page its title.
/// </summary>
internal class DashboardViewModel : ViewModelBase, IDashboardViewModel, ISupportTitle
{
	public DashboardViewModel(IDashboardMenu dashboardMenu)
	{
		if (dashboardMenu is null) throw new ArgumentNullException(nameof(dashboardMenu));

		// GetDefaultView returns the view WPF keeps for this collection, so the sorting and filter
		// below are set on that view.
		CollectionView = CollectionViewSource.GetDefaultView(dashboardMenu.Items);
		CollectionView.SortDescriptions.Add(new SortDescription(nameof(IDashboardMenuItem.SortHint), ListSortDirection.Ascending));
		// Title only breaks ties on SortHint: tiles (1,"B"), (1,"A") and (0,"Z") show as Z, A, B.
		CollectionView.SortDescriptions.Add(new SortDescription(nameof(IDashboardMenuItem.Title), ListSortDirection.Ascending));
		// Hides tiles whose IsActive is false.
		CollectionView.Filter = IsMenuItemPassing;
	}

	public ICollectionView CollectionView { get; }

	#region ISupportTitle

	public string Title => "Domov";

	#endregion ISupportTitle

	private bool IsMenuItemPassing(object o)
	{
		// Any object that is not a menu item is rejected.
		return (o is IDashboardMenuItem menuItem) && IsMenuItemPassing(menuItem);
	}

	private static bool IsMenuItemPassing(IDashboardMenuItem menuItem)
	{
		return (menuItem.IsActive);
	}
}
