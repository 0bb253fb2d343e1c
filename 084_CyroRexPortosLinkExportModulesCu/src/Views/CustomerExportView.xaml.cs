/*
 * Hosts the customer export UI, loading its XAML and binding it to an injected view model.
 */
namespace CyroRex.Portos.Link.ExportModules.Customers.Views;

using System.Windows.Controls;

using CyroRex.Portos.Link.ExportModules.Customers.ViewModels;

public partial class CustomerExportView : UserControl
{
    public CustomerExportView(ICustomerExportViewModel viewModel)
    {
        this.InitializeComponent();

        // Bindings declared in the XAML resolve against this view model.
        this.DataContext = viewModel;
    }
}
