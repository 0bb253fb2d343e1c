using System.Windows.Controls;

namespace CyroRex.Portos.Link.Modules.Dashboard.Views
{
    /// <summary>
    /// Interaction logic for DashboardView.xaml
    /// </summary>
    internal partial class DashboardView : UserControl
    {
        /// <summary>
        /// Navigation finds this view by its class name, so renaming it changes the navigation key.
        /// </summary>
        public DashboardView()
        {
            InitializeComponent();
        }
    }
}
