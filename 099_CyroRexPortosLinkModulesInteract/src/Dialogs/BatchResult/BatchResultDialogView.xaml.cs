/*
 * WPF user control code-behind that adds no logic beyond loading its XAML markup.
 */
using System.Windows.Controls;


namespace CyroRex.Portos.Link.Modules.Interactivity.Dialogs.BatchResult
{
    internal partial class BatchResultDialogView : UserControl
    {
        public BatchResultDialogView()
        {
            InitializeComponent();
        }
    }
}
