/*
 * Code-behind for a WPF user control whose constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Modules.Interactivity.Dialogs.PluSelect
{
    internal partial class PluSelectDialog : UserControl
    {
        public PluSelectDialog()
        {
            InitializeComponent();
        }
    }
}
