/*
 * WPF user control whose Prism ViewSortHint "01" orders it among the views in its region.
 */
using System.Windows.Controls;

using Prism.Regions;


namespace CyroRex.Portos.POS.Modules.Api.Configuration.Views
{
    [ViewSortHint("01")]
    internal partial class ApiModuleSettingsView : UserControl
    {
        public ApiModuleSettingsView()
        {
            // Loads the XAML-defined content; without this call the control renders empty.
            InitializeComponent();
        }
    }
}
