/*
 * Adds per-ticket shortcuts to an order manager. One sends a single ticket id to ProcessAsync. The
 * other queries the processable orders of a ticket and marks each one ProcessSkipped, returning
 * the updated orders.
 */
using CyroRex.NData.Extensions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public static class IOrderManagerExtensions
    {
        public static Task<IReadOnlyList<Order>> ProcessForTicketIdAsync(this IOrderManager self, string ticketId, CancellationToken cancellationToken)
        {
            if (self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            // Only null and empty ids are rejected; a whitespace-only id passes through to the
            // query.
            if (string.IsNullOrEmpty(ticketId))
            {
                throw new ArgumentException($"'{nameof(ticketId)}' cannot be null or empty", nameof(ticketId));
            }

            var context = new ProcessOrdersContext
            {
                TicketIds = new List<string> { ticketId }
            };

            return self.ProcessAsync(context, cancellationToken);
        }

        public static async Task<IReadOnlyList<Order>> SkipOrdersForTicketIdAsync(this IOrderManager self, string ticketId, CancellationToken cancellationToken)
        {
            if (self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (string.IsNullOrEmpty(ticketId))
            {
                throw new ArgumentException($"'{nameof(ticketId)}' cannot be null or empty", nameof(ticketId));
            }

            var filter = new OrderQuery();
            // Both conditions apply together, so orders that are already not processable are left
            // untouched.
            filter.Filter.TicketId.Equal(ticketId);

            filter.Filter.IsProcessable.Equal(true);

            var processableOrders = await self.GetAllAsync(filter, cancellationToken).ConfigureAwait(false);
            // The result array has exactly as many entries as the query returned, and it stays
            // empty when the ticket has no processable orders.
            Order[] affectedOrders = new Order[processableOrders.Count];

            // Status changes run one at a time. If one call throws, the orders before it stay
            // skipped and the exception propagates without a partial result.
            for (int i = 0; i < processableOrders.Count; i++)
            {
                var order = processableOrders[i];

                affectedOrders[i] = await self.SetOrderStatusAsync(order.Id, OrderStatus.ProcessSkipped, cancellationToken).ConfigureAwait(false);
            }

            return affectedOrders;
        }
    }
}
