/*
 * Reads tickets from the Portos API through the client's Tickets endpoint, converting each
 * response item with ToModel. Besides a lookup by id and a plain query, tickets can be gathered
 * for one or more daily sales reports, the single-report overload reusing the multi-report loop.
 * GetAllAsync pages through tickets via the inherited GetAllAsync helper, sorted by "OpenDate".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.ApiClient;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Portos.Link.Infrastructure.Services.API;

namespace CyroRex.Portos.Link.Modules.API.Services
{
    internal class TicketService : ServiceBase, ITicketService
    {
        /// <summary>
        /// Set once in the constructor and shared by every method below.
        /// </summary>
        private readonly TicketApiClient tickets;

        public TicketService(PortosClient apiClient)
        {
            if (apiClient == null)
                throw new ArgumentNullException(nameof(apiClient));

            this.tickets = apiClient.Tickets;
        }

        public async Task<Ticket> Get(string id, CancellationToken cancellationToken)
        {
            var dto = await this.tickets.Get(id, cancellationToken).ConfigureAwait(false);
            return dto.ToModel();
        }

        public async Task<Ticket[]> GetAll(TicketQuery query, CancellationToken cancellationToken)
        {
            return (await this.tickets.GetAll(query, cancellationToken).ConfigureAwait(false)).Items.Select(i => i.ToModel()).ToArray();
        }

        public Task<Ticket[]> GetAllByDailySalesReport(DailySalesReport dsr, CancellationToken cancellationToken)
        {
            if (dsr == null)
                throw new ArgumentNullException(nameof(dsr));

            // Wrapping the report in a one-element array lets both overloads share the same loop
            // and the same null check.
            return this.GetAllByDailySalesReports(new DailySalesReport[] { dsr }, cancellationToken);
        }

        public async Task<Ticket[]> GetAllByDailySalesReports(DailySalesReport[] dsrs, CancellationToken cancellationToken)
        {
            // Collects tickets across all reports in the order they are read.
            var result = new List<Ticket>();
            if (dsrs == null)
                throw new ArgumentNullException(nameof(dsrs));

            // Reports are queried one at a time, each request awaited before the next; two reports
            // with 3 and 2 tickets give 5 tickets, the first report's first. An empty array
            // returns an empty array without any request.
            foreach (var dsr in dsrs)
            {
                var q = TicketQuery.ByDailySalesReport(dsr);
                // Only the items of each response are kept and TotalCount is not read, so one
                // request is made per report.
                var tickets = (await this.tickets.GetAll(q, cancellationToken)).Items.Select(i => i.ToModel());
                result.AddRange(tickets);
            }

            return result.ToArray();
        }

        public Task<IReadOnlyList<Ticket>> GetAllAsync(TicketQueryFilter filter, int pageSize, IProgress<LoadProgressContext> progress, CancellationToken cancellationToken)
        {
            return this.GetAllAsync<TicketQuery, TicketQueryFilter, Ticket>(
                filter,
                "OpenDate",
                pageSize,
                progress,
                async (q, ct) =>
                {
                    // q is the page query the helper builds for each call; the returned
                    // QueryResult carries it with the mapped items and the response's TotalCount.
                    var r = await this.tickets.GetAll(q, cancellationToken).ConfigureAwait(false);
                    var items = r.Items.Select(i => i.ToModel()).ToArray();
                    return new CyroRex.Data.Querying.QueryResult<Ticket>(q, items, r.TotalCount);
                },
                cancellationToken);
        }
    }
}
