/*
 * WPF user control whose XAML markup is loaded on construction, optionally bound to an
 * ActivityViewModel supplied by the caller.
 */
using CyroRex.Portos.Link.Modules.InteractionModule.ViewModels;
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Modules.InteractionModule.Views
{
    /// <summary>
    /// Interaction logic for ActivityView.xaml
    /// </summary>
    public partial class ActivityView : UserControl
    {
        public ActivityView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() runs InitializeComponent first, so the markup's bindings exist before
        /// DataContext points them at the view model.
        /// </summary>
        public ActivityView(ActivityViewModel viewModel)
            : this()
        {
            DataContext = viewModel;
        }
    }
}
