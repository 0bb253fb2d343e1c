/*
 * Declares the order operations for the back office. Every method takes the calling
 * PortosPrincipal first and a CancellationToken last, so each call carries the user it acts for.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;


namespace CyroRex.Portos.Core.Interfaces
{
  /// <summary>
  /// Take note this service should only be used in backoffice application
  /// </summary>
  public interface IOrderService
  {
    /// <summary>
    /// Lazy loading
    /// </summary>
    IQueryable<Order> GetAll(PortosPrincipal user);
    /// <summary>
    /// Unlike the IQueryable overload above, this one returns an already materialized array
    /// asynchronously.
    /// </summary>
    Task<Order[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);
    /// <summary>
    /// An OrderQuery goes in and an IQueryResult wrapper comes back, rather than a bare array.
    /// </summary>
    Task<IQueryResult<Order>> GetAll(PortosPrincipal user, OrderQuery query, CancellationToken cancellationToken);
    Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
    /// <summary>
    /// Counts are long. This overload narrows the count with an OrderQueryFilter rather than a full
    /// OrderQuery.
    /// </summary>
    Task<long> Count(PortosPrincipal user, OrderQueryFilter filter, CancellationToken cancellationToken);
    Task<Order> Get(PortosPrincipal user, string id, CancellationToken cancellationToken);
    Task<Order> Delete(PortosPrincipal user, string id, CancellationToken cancellationToken);
    /// <summary>
    /// Takes a ProcessOrdersContext and returns an array, so one call can yield several orders.
    /// </summary>
    Task<Order[]> Process(PortosPrincipal user, ProcessOrdersContext context, CancellationToken cancellationToken);
    /// <summary>
    /// The three SetStatus overloads pick their target by order id alone, by id plus a uint item
    /// id, or by id plus an endpoint name, and each returns the Order.
    /// </summary>
    Task<Order> SetStatus(PortosPrincipal user, string id, OrderStatusContext statusContext, CancellationToken cancellationToken);
    Task<Order> SetStatus(PortosPrincipal user, string id, uint itemId, OrderStatusContext statusContext, CancellationToken cancellationToken);
    Task<Order> SetStatus(PortosPrincipal user, string id, string endpointName, OrderStatusContext statusContext, CancellationToken cancellationToken);
  }
}
