namespace CyroRex.Portos.Link.Modules.Sale.Services.CSV;

/// <summary>
/// Sale export into CSV files: the tickets' items, or the sold quantities per PLU.
/// </summary>
internal interface ICsvExportService : ITicketSalesExportService, IPluSalesExportService
{
}
