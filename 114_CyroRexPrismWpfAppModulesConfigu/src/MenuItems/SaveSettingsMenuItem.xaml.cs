/*
 * WPF menu-item control whose Prism ViewSortHint orders it among region siblings by string
 * comparison.
 */
using Prism.Regions;
using System.Windows.Controls;

namespace CyroRex.PrismWpfApp.Modules.Configuration.MenuItems
{
    [ViewSortHint("20")]
    internal partial class SaveSettingsMenuItem : UserControl
    {
        public SaveSettingsMenuItem()
        {
            // Builds the control from its XAML markup.
            InitializeComponent();
        }
    }
}
