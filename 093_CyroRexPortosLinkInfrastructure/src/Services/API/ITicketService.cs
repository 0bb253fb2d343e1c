/*
 * Ticket lookups: one ticket by string id, tickets for one or several daily sales reports, tickets
 * matching a query, or a paged filtered load.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.Portos.Link.Infrastructure.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Infrastructure.Services.API
{
    public interface ITicketService
    {
        Task<Ticket> Get(string id, CancellationToken cancellationToken);

        Task<Ticket[]> GetAllByDailySalesReport(DailySalesReport dsr, CancellationToken cancellationToken);

        /// <summary>
        /// Array form of the per-report lookup, covering several daily sales reports in one call.
        /// </summary>
        Task<Ticket[]> GetAllByDailySalesReports(DailySalesReport[] dsrs, CancellationToken cancellationToken);

        Task<Ticket[]> GetAll(TicketQuery query, CancellationToken cancellationToken);

        /// <summary>
        /// Paged load that reports LoadProgressContext counts and returns a read-only list.
        /// </summary>
        Task<IReadOnlyList<Ticket>> GetAllAsync(TicketQueryFilter filter, int pageSize, IProgress<LoadProgressContext> progress, CancellationToken cancellationToken);
    }
}
