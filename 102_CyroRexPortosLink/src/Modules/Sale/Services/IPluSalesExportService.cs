/*
 * Async contract that writes PLU sales from the given tickets to a file path, cancellable by
 * token.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Sale.Services;

internal interface IPluSalesExportService
{
    Task ExportPlusAsync(
        string filePath,
        IReadOnlyCollection<Ticket> tickets,
        CancellationToken cancellationToken);
}
