/*
 * WPF code-behind for a XAML-defined user control; constructing it only loads that markup layout.
 */
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Modules.Customers.Views
{
    /// <summary>
    /// Interaction logic for CustomerExportView.xaml
    /// </summary>
    internal partial class CustomerExportView : UserControl
    {
        public CustomerExportView()
        {
            // Builds the XAML content; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
