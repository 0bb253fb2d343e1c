/*
 * Reads a ticket's orders through IOrderService and checks their status. GetTicketOrders filters
 * an OrderQuery by ticket id and returns the result items as an array. Each predicate fetches that
 * array again and tests every order, or every endpoint of every order item.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using CyroRex.NData.Extensions;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;

namespace CyroRex.mPOS.Core.Extensions
{
    internal static class OrderServiceExtensions
    {
        public static async Task<Order[]> GetTicketOrders(this IOrderService self, PortosPrincipal user, string ticketId, CancellationToken cancellationToken)
        {
            var query = new OrderQuery();
            query.Filter.TicketId.Equal(ticketId);

            return (await self.GetAll(user, query, cancellationToken)).Items.ToArray();
        }

        public static async Task<bool> HasProcessedOrders(this IOrderService self, PortosPrincipal user, string ticketId, CancellationToken cancellationToken)
        {
            var orders = await self.GetTicketOrders(user, ticketId, cancellationToken);
            // All returns true for an empty sequence, so a ticket with no orders counts as
            // processed.
            return orders.All(o => o.IsProcessed);
        }

        public static async Task<bool> HasAtLeastAcceptedOrders(this IOrderService self, PortosPrincipal user, string ticketId, CancellationToken cancellationToken)
        {
            var orders = await self.GetTicketOrders(user, ticketId, cancellationToken);
            var items = orders
                .SelectMany(i => i.Items)
                .SelectMany(i => i.Endpoints);

            // Compares the numeric enum values, so any status whose value is at least Accepted's
            // value passes. If there are no endpoints, the result is true.
            return items.All(i => i.OrderItemStatus >= OrderStatus.Accepted);
        }
    }
}
