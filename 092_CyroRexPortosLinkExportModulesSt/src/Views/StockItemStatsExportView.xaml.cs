/*
 * Code-behind for the export view. The markup is loaded first, then the injected view model, which
 * is a container singleton, becomes the data context. A null view model throws.
 */
using CyroRex.Portos.Link.ExportModules.StockItemStats.ViewModels;
using System.Windows.Controls;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.Views
{
	/// <summary>
	/// Interaction logic for StockItemStatsExportView.xaml
	/// </summary>
	internal partial class StockItemStatsExportView : UserControl
	{
		public StockItemStatsExportView(IStockItemStatsExportViewModel viewModel)
		{
			InitializeComponent();

			DataContext = viewModel ?? throw new System.ArgumentNullException(nameof(viewModel));
		}
	}
}
