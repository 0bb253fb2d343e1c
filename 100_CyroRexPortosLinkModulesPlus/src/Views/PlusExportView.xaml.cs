/*
 * WPF user control whose content comes entirely from its XAML markup.
 */
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Modules.Plus.Views
{
	internal partial class PlusExportView : UserControl
	{
		public PlusExportView()
		{
			// Builds the element tree declared in the XAML.
			InitializeComponent();
		}
	}
}
