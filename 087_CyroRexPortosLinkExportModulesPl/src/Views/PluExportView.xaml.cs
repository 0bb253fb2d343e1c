/*
 * WPF user control whose constructor receives a view model and makes it the data context.
 */
using System.Windows.Controls;
using CyroRex.Portos.Link.ExportModules.Plus.ViewModels;

namespace CyroRex.Portos.Link.ExportModules.Plus.Views
{
	public partial class PluExportView : UserControl
	{
		public PluExportView(IPluExportViewModel viewModel)
		{
			InitializeComponent();
			// Bindings in this control without their own source resolve against this view model.
			DataContext = viewModel;
		}
	}
}
