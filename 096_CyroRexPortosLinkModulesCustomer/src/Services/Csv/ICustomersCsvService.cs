namespace CyroRex.Portos.Link.Modules.Customers.Services.Csv;

/// <summary>
/// Customer accounts in CSV/TSV files.
/// </summary>
internal interface ICustomersCsvService : ICustomersSyncService
{
}
