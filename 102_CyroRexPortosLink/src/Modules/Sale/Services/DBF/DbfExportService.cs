/*
 * Writes tickets to a DBF file on a thread-pool thread. Every ticket is expanded into one row per
 * item, and all rows are collected first. They are then handed in one AddRange call to a new
 * SaleExportRepository for the target file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Sale.Services.DBF;

internal sealed class DbfExportService : IDbfExportService
{
    public Task ExportTicketsAsync(string exportFileName, IReadOnlyCollection<Ticket> tickets, CancellationToken cancellationToken)
    {
        // The token only stops the work from starting; once ExportTickets is running it does not
        // check the token.
        return Task.Run(() => ExportTickets(exportFileName, tickets), cancellationToken);
    }

    private static void ExportTickets(string exportFileName, IReadOnlyCollection<Ticket> tickets)
    {
        if (tickets is null)
        {
            throw new ArgumentNullException(nameof(tickets));
        }

        // With no tickets, no repository is created and the file is not touched.
        if (tickets.Count == 0)
        {
            return;
        }

        // ToArray runs the lazy conversion to the end, so a ticket that fails to convert throws
        // before the repository exists.
        SaleExportRow[] rows = tickets.SelectMany(TicketExtensions.ToSaleExportRows).ToArray();
        var repo = new SaleExportRepository(exportFileName);
        repo.AddRange(rows);
    }
}
