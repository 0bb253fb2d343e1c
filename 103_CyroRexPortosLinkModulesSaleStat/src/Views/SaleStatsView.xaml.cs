using System.Windows.Controls;

namespace CyroRex.Portos.Link.Modules.SaleStats.Views
{
    /// <summary>
    /// Interaction logic for SaleStatsView.xaml
    /// </summary>
    internal partial class SaleStatsView : UserControl
    {
        public SaleStatsView()
        {
            // Loads SaleStatsView.xaml; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
