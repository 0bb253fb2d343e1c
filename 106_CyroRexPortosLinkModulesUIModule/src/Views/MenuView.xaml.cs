using CyroRex.Portos.Link.Infrastructure.ViewModels;
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Modules.UIModule.Views
{
    public partial class MenuView : UserControl
    {
        public MenuView(IMenuViewModel viewModel)
        {
            InitializeComponent();

            // Set after InitializeComponent, so XAML bindings attach to the injected view model.
            DataContext = viewModel;
        }
    }
}
