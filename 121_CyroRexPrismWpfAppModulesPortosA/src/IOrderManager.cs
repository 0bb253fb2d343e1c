/*
 * Asynchronous contract for orders: a filtered listing, batch processing, and a status change for
 * one order given by id.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface IOrderManager
    {
        Task<IReadOnlyList<Order>> GetAllAsync(OrderQuery query, CancellationToken cancellationToken);

        /// <summary>
        /// Takes one context and returns a list, so a single call can yield several orders.
        /// </summary>
        Task<IReadOnlyList<Order>> ProcessAsync(ProcessOrdersContext context, CancellationToken cancellationToken);

        Task<Order> SetOrderStatusAsync(string orderId, OrderStatus orderStatus, CancellationToken cancellationToken);
    }
}
