/*
 * Code-behind for a WPF user control that only loads its XAML, with Prism's sort hint ordering it
 * within its region.
 */
using Prism.Regions;
using System.Windows;
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Modules.Sale.Configuration.Views
{
    [ViewSortHint("08")]
    internal partial class SaleModuleSettingsView : UserControl
    {
        public SaleModuleSettingsView()
        {
            InitializeComponent();
        }
    }
}
