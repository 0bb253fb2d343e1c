/*
 * WPF user control that loads its XAML layout and can take a ConfirmationViewModel as its binding
 * source.
 */
using CyroRex.Portos.Link.Modules.InteractionModule.ViewModels;
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Modules.InteractionModule.Views
{
    /// <summary>
    /// Interaction logic for ConfirmationView.xaml
    /// </summary>
    public partial class ConfirmationView : UserControl
    {
        public ConfirmationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model becomes DataContext only after the parameterless constructor has built
        /// the visual tree from XAML.
        /// </summary>
        public ConfirmationView(ConfirmationViewModel viewModel)
            : this()
        {
            DataContext = viewModel;
        }
    }
}
