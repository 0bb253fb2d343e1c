/*
 * Async contract that writes the given tickets' sales to a file path, cancellable by token.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Sale.Services;

internal interface ITicketSalesExportService
{
    Task ExportTicketsAsync(
        string filePath,
        IReadOnlyCollection<Ticket> tickets,
        CancellationToken cancellationToken);
}
