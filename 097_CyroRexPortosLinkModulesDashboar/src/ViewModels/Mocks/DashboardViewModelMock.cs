using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using CyroRex.Portos.Link.Business.Services.DashboardMenu;

namespace CyroRex.Portos.Link.Modules.Dashboard.ViewModels.Mocks
{
	internal class DashboardViewModelMock : IDashboardViewModel
	{
		#region IDashboardViewModel

		/// <summary>
		/// The view has no sorting or filter, so the tiles appear in insertion order.
		/// </summary>
		public ICollectionView CollectionView { get; } = CollectionViewSource.GetDefaultView(new ObservableCollection<IDashboardMenuItem>
		{
			new DashboardMenuItemMock(),
			new DashboardMenuItemMock(),
			new DashboardMenuItemMock(),
			new DashboardMenuItemMock()
		});


		#endregion IDashboardViewModel
	}
}
