/*
 * WPF user control for notifications that loads its XAML and, through the second constructor,
 * binds to a NotificationViewModel.
 */
using CyroRex.Portos.Link.Modules.InteractionModule.ViewModels;
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Modules.InteractionModule.Views
{
    /// <summary>
    /// Interaction logic for NotificationView.xaml
    /// </summary>
    public partial class NotificationView : UserControl
    {
        public NotificationView()
        {
            InitializeComponent();
        }

        public NotificationView(NotificationViewModel viewModel)
            : this()
        {
            // Bindings declared in the XAML resolve against this view model once it is assigned as
            // DataContext.
            DataContext = viewModel;
        }
    }
}
