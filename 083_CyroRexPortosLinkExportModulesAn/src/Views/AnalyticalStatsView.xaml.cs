/*
 * Builds the analytical stats control and binds its XAML to a view model that the caller passes
 * in.
 */
using CyroRex.Portos.Link.ExportModules.AnalyticalStats.ViewModels;
using System.Windows.Controls;

namespace CyroRex.Portos.Link.ExportModules.AnalyticalStats.Views
{
    /// <summary>
    /// Interaction logic for AnalyticalStatsView.xaml
    /// </summary>
    public partial class AnalyticalStatsView : UserControl
    {
        public AnalyticalStatsView(IAnalyticalStatsViewModel viewModel)
        {
            InitializeComponent();
            // XAML bindings without their own source resolve against this view model.
            DataContext = viewModel;
        }
    }
}
