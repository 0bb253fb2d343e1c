/*
 * Code-behind for the export view. It binds the injected view model as DataContext and rejects
 * null.
 */
using CyroRex.Portos.Link.ExportModules.SaleStats.ViewModels;
using System.Windows.Controls;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Views;

/// <summary>
/// Interaction logic for SaleStatsExportView.xaml
/// </summary>
internal partial class SaleStatsExportView : UserControl
{
    public SaleStatsExportView(ISaleStatsExportViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
    }
}
