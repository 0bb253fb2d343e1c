/*
 * Code-behind that loads the settings control's XAML; two DependentView attributes each pair the
 * AppToolBarRegion name with a menu-item control type.
 */
using System.Windows.Controls;
using CyroRex.PrismWpfApp.Core.Navigation;
using CyroRex.PrismWpfApp.Modules.Configuration.MenuItems;

namespace CyroRex.PrismWpfApp.Modules.Configuration.Views
{
    [DependentView("AppToolBarRegion", typeof(ResetToFactorySettingsMenuItem))]
    [DependentView("AppToolBarRegion", typeof(SaveSettingsMenuItem))]
    internal partial class SettingsView : UserControl
    {
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
