/*
 * Code-behind for a menu-item control; Prism's ViewSortHint "10" orders it among region views by
 * string comparison.
 */
using System.Windows.Controls;
using Prism.Regions;

namespace CyroRex.PrismWpfApp.Modules.Configuration.MenuItems
{
    [ViewSortHint("10")]
    internal partial class ResetToFactorySettingsMenuItem : UserControl
    {
        public ResetToFactorySettingsMenuItem()
        {
            InitializeComponent();
        }
    }
}
