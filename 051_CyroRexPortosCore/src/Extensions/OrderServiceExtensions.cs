/*
 * Answers ticket-level questions about orders by loading every order whose ticket id equals the
 * given one and then checking them in memory.
 */
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.NData.Extensions;

namespace CyroRex.Portos.Core.Extensions
{
  internal static class OrderServiceExtensions
  {
    public static async Task<Order[]> GetTicketOrders(
      this IOrderService self, PortosPrincipal user, string ticketId, CancellationToken cancellationToken)
    {
      var query = new OrderQuery();
      query.Filter.TicketId.Equal(ticketId);
      return (await self.GetAll(user, query, cancellationToken)).Items.ToArray();
    }

    public static async Task<bool> HasProcessedOrders(
      this IOrderService self, PortosPrincipal user, string ticketId, CancellationToken cancellationToken)
    {
      var orders = await self.GetTicketOrders(user, ticketId, cancellationToken);
      // All returns true on an empty sequence, so a ticket with no orders counts as processed.
      return orders.All(o => o.IsProcessed);
    }

    public static async Task<bool> HasAtLeastAcceptedOrders(
      this IOrderService self, PortosPrincipal user, string ticketId, CancellationToken cancellationToken)
    {
      var orders = await self.GetTicketOrders(user, ticketId, cancellationToken);

      // Flattens orders to items to endpoints and requires every endpoint status to be at or above
      // Accepted in the enum's numeric order. Having no endpoints at all also yields true.
      return orders.SelectMany(i => i.Items).SelectMany(i => i.Endpoints).All(i =>
        i.OrderItemStatus >= OrderStatus.Accepted);
    }
  }
}
