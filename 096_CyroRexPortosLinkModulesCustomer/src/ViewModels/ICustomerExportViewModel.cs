using System.Windows.Input;

namespace CyroRex.Portos.Link.Modules.Customers.ViewModels
{
    /// <summary>
    /// Commands of the customer accounts screen: export to and import from CSV and Excel, and
    /// delete all.
    /// </summary>
    internal interface ICustomerExportViewModel
    {
        ICommand ExportToCsvCommand { get; }
        ICommand ExportToXlsCommand { get; }
        ICommand ImportFromCsvCommand { get; }
        ICommand ImportFromXlsCommand { get; }
        ICommand DeleteAllCustomersCommand { get; }
    }
}
