/*
 * Turns a sale export filter into one list of closed receipts. Each filter item becomes a ticket
 * query bounded by a daily sales report number range and a fiscal name. The query is fetched
 * through the ticket API client, and the DTOs are mapped to models before they are collected.
 */
using CyroRex.Portos.Link.ExportModules.Sale.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.ApiClient;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.NData.Extensions;
using CyroRex.Portos.API.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.Sale.Extensions
{
    internal static class TicketApiExtensions
    {
        /// <summary>
        /// Each filter item runs its own query and the results are concatenated, keeping each
        /// receipt once. Overlapping ranges for the same fiscal register therefore export the same
        /// receipts only once.
        /// </summary>
        public static async Task<IList<Ticket>> GetAllTickets(
            this SaleExportFilter self,
            TicketApiClient ticketService,
            CancellationToken cancellationToken)
        {
            // Cancellation is checked once before any query is sent; after that the token is only
            // handed to each GetAll call.
            cancellationToken.ThrowIfCancellationRequested();

            var result = new List<Ticket>();

            foreach (SaleExportFilterItem filterItem in self.Items)
            {
                var query = new TicketQuery();
                // Only closed tickets carry close info, which the range and fiscal-name filters
                // rely on and which the CSV binding requires.
                query.Filter.IsClosed.Value = true;
                // Both bounds are inclusive: DsrNoFrom 5 and DsrNoTo 7 match reports 5, 6 and 7.
                query.Filter.CloseInfoDailySalesReportNumber
                    .GreaterThanOrEqual(filterItem.DsrNoFrom)
                    .LessThanOrEqual(filterItem.DsrNoTo);
                query.Filter.CloseInfoFiscalName.Equal(filterItem.FiscalName);

                TicketDto[] dtos = (await ticketService.GetAll(query, cancellationToken)).Items.ToArray();
                Ticket[] tickets = dtos.Select(i => i.ToModel()).ToArray();

                result.AddRange(tickets);
            }

            // The first occurrence of each Id wins, in the order the filter items were queried;
            // with no filter items the result is an empty list.
            return result.GroupBy(t => t.Id).Select(g => g.First()).ToList();
        }
    }
}
