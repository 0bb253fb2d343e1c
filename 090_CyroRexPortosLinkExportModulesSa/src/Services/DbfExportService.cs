/*
 * Fetches the tickets chosen by a sale export filter from the ticket API and writes them as DBF
 * rows, with each ticket's rows flattened into one sequence.
 */
using CyroRex.mPOS.ApiClient;
using CyroRex.Portos.Link.ExportModules.Sale.Extensions;
using CyroRex.Portos.Link.ExportModules.Sale.Models;
using CyroRex.Portos.Link.ExportModules.Sale.Repositories;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.Sale.Services
{
    public class DbfExportService : ITicketSalesExportService
    {
        private readonly TicketApiClient ticketsService;

        public DbfExportService(PortosClient apiClient)
        {
            if (apiClient == null)
            {
                throw new ArgumentNullException(nameof(apiClient));
            }

            ticketsService = apiClient.Tickets;
        }

        public async Task ExportTicketsAsync(string exportFileName, SaleExportFilter filter, CancellationToken cancellationToken)
        {
            // All rows are built into an array before the repository is created, so fetching and
            // conversion finish before the file is touched, and ConfigureAwait(false) lets the
            // rest run off the caller's context.
            SaleExportRow[] allRows = (await filter.GetAllTickets(ticketsService, cancellationToken).ConfigureAwait(false))
                .SelectMany(t => t.ToSaleExportRows()).ToArray();

            var repository = new SaleExportRepository(exportFileName);

            // Cancellation is checked once, between creating the repository and writing, and the
            // token is not observed once AddRange starts.
            cancellationToken.ThrowIfCancellationRequested();

            repository.AddRange(allRows);
        }
    }
}
