/*
 * WPF user control that loads its XAML markup and can be bound to a ProgressActivityViewModel
 * passed in at construction.
 */
using CyroRex.Portos.Link.Modules.InteractionModule.ViewModels;
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Modules.InteractionModule.Views
{
    /// <summary>
    /// Interaction logic for ProgressActivityView.xaml
    /// </summary>
    public partial class ProgressActivityView : UserControl
    {
        public ProgressActivityView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Calls this() first so InitializeComponent has loaded the markup before the view model is
        /// attached as DataContext.
        /// </summary>
        public ProgressActivityView(ProgressActivityViewModel viewModel)
            : this()
        {
            DataContext = viewModel;
        }
    }
}
