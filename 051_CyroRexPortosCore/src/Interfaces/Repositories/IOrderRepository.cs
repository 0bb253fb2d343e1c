/*
 * Order storage contract keyed by string id. Unlike the IOrderService methods, these take no
 * PortosPrincipal parameter.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Data.Querying;


namespace CyroRex.Portos.Core.Interfaces.Repositories
{
  public interface IOrderRepository : IQueryableRepository<Order>
  {
    Task<Order[]> GetAll(CancellationToken cancellationToken);
    /// <summary>
    /// The OrderQuery overload returns an IQueryResult, while the token-only overload returns an
    /// array.
    /// </summary>
    Task<IQueryResult<Order>> GetAll(
      OrderQuery query,
      CancellationToken cancellationToken);
    Task<Order> Get(string id, CancellationToken cancellationToken);
    Task<long> Count(CancellationToken cancellationToken);
    Task<long> Count(OrderQueryFilter filter, CancellationToken cancellationToken);
    Task<bool> Exists(string id, CancellationToken cancellationToken);

    Task<Order> Create(Order order, CancellationToken cancellationToken);
    /// <summary>
    /// Both writes return an Order; Delete also takes the string id.
    /// </summary>
    Task<Order> UpdateOrCreate(Order order, CancellationToken cancellationToken);

    Task<Order> Delete(string id, CancellationToken cancellationToken);
  }
}
