namespace CyroRex.Portos.Link.Modules.Customers.Services.Xls;

/// <summary>
/// Customer accounts in XLS/XLSX files.
/// </summary>
internal interface ICustomersXlsService : ICustomersSyncService
{
}
