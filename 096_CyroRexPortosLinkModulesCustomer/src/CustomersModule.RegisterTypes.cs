using CyroRex.Portos.Link.Modules.Customers.Controllers;
using CyroRex.Portos.Link.Modules.Customers.Services.Csv;
using CyroRex.Portos.Link.Modules.Customers.Services.Xls;
using CyroRex.Portos.Link.Modules.Customers.ViewModels;
using CyroRex.Portos.Link.Modules.Customers.Views;
using Prism.Ioc;

namespace CyroRex.Portos.Link.Modules.Customers
{
    public partial class CustomersModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The controller lives as long as the app: it keeps the dashboard item in step with the settings.
            containerRegistry.RegisterSingleton<CustomersController>();
            containerRegistry.RegisterSingleton<ICustomersCsvService, CustomersCsvService>();
            containerRegistry.RegisterSingleton<ICustomersXlsService, CustomersXlsService>();
            containerRegistry.RegisterForNavigation<CustomerExportView, CustomerExportViewModel>(nameof(CustomerExportView));
        }
    }
}
