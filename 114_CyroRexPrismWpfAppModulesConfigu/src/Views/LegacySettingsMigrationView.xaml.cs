/*
 * Code-behind for a user control that only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace CyroRex.PrismWpfApp.Modules.Configuration.Views
{
    internal partial class LegacySettingsMigrationView : UserControl
    {
        public LegacySettingsMigrationView()
        {
            InitializeComponent();
        }
    }
}
