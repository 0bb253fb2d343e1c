/*
 * Code-behind for the export view. After loading its XAML, it binds to the view model injected
 * through the constructor.
 */
using CyroRex.Portos.Link.ExportModules.KrosOmega.ViewModels;
using System.Windows.Controls;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.Views
{
    public partial class KrosOmegaExportView : UserControl
    {
        public KrosOmegaExportView(IKrosOmegaExportViewModel viewModel)
        {
            InitializeComponent();

            this.DataContext = viewModel;
        }
    }
}
