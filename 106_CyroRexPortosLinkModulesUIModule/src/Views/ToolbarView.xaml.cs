using CyroRex.Portos.Link.Infrastructure.ViewModels;
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Modules.UIModule.Views
{
    public partial class ToolbarView : UserControl
    {
        public ToolbarView(IMainViewModel viewModel)
        {
            InitializeComponent();

            // The toolbar binds to the main view model, not its own one.
            DataContext = viewModel;
        }
    }
}
