namespace CyroRex.Portos.Link.Modules.Sale.Services.DBF;

/// <summary>
/// Sale export into the SMSHOP DBF file: the tickets' items as rows.
/// </summary>
internal interface IDbfExportService : ITicketSalesExportService
{
}
