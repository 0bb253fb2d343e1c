/*
 * Code-behind that loads the XAML and then sets the injected sale export view model as
 * DataContext, so bindings resolve against it.
 */
using CyroRex.Portos.Link.ExportModules.Sale.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace CyroRex.Portos.Link.ExportModules.Sale.Views
{
    /// <summary>
    /// Interaction logic for SaleExportView.xaml
    /// </summary>
    public partial class SaleExportView : UserControl
    {
        public SaleExportView(ISaleExportViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
        }
    }
}
