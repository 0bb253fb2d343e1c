/*
 * WPF user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Modules.StockItemStats.Views
{
    internal partial class StockItemStatsView : UserControl
    {
        public StockItemStatsView()
        {
            // Named elements from the XAML stay null until this call runs.
            InitializeComponent();
        }
    }
}
