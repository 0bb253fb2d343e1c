/*
 * Code-behind whose constructor only loads the export screen's markup.
 */
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Modules.Sale.Views;

internal partial class SaleExportView : UserControl
{
	public SaleExportView() => this.InitializeComponent();
}
