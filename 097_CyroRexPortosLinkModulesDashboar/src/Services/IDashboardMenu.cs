/*
 * Read-only view of the dashboard tile collection, bound by the dashboard.
 */
using System.Collections.ObjectModel;
using CyroRex.Portos.Link.Business.Services.DashboardMenu;

namespace CyroRex.Portos.Link.Modules.Dashboard.Services;

internal interface IDashboardMenu
{
	ObservableCollection<IDashboardMenuItem> Items { get; }
}
