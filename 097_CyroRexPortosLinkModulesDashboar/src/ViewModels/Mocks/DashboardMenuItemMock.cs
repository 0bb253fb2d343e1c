using System.Windows.Input;
using CyroRex.Portos.Link.Business.Services.DashboardMenu;
using Prism.Commands;

namespace CyroRex.Portos.Link.Modules.Dashboard.ViewModels.Mocks;

/// <summary>
/// Fixed sample tile with constant text that is always active, used for design-time data.
/// </summary>
internal sealed class DashboardMenuItemMock : IDashboardMenuItem
{
	/// <summary>
	/// Settable and left null unless a caller assigns a command.
	/// </summary>
	public ICommand Command { get; set; }

	#region IDashboardMenuItem

	public string Title => "Menu item title";

	public string Description => "This is menu item description.";

	public int SortHint => 0;

	public bool IsActive => true;

	#endregion IDashboardMenuItem
}
