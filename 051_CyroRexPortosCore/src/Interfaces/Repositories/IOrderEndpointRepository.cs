/*
 * Order endpoint storage contract keyed by name, which is the only key used for lookup, the
 * existence test and deletion.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Data.Querying;


namespace CyroRex.Portos.Core.Interfaces.Repositories
{
  public interface IOrderEndpointRepository : IQueryableRepository<OrderEndpoint>
  {
    Task<OrderEndpoint[]> GetAll(CancellationToken cancellationToken);
    /// <summary>
    /// The OrderEndpointQuery overload returns an IQueryResult, while Count takes the narrower
    /// OrderEndpointQueryFilter.
    /// </summary>
    Task<IQueryResult<OrderEndpoint>> GetAll(
      OrderEndpointQuery query,
      CancellationToken cancellationToken);
    Task<long> Count(CancellationToken cancellationToken);
    Task<long> Count(OrderEndpointQueryFilter filter, CancellationToken cancellationToken);

    Task<OrderEndpoint> GetByName(string name, CancellationToken cancellationToken);
    Task<bool> ExistsByName(string name, CancellationToken cancellationToken);

    Task<OrderEndpoint> Create(OrderEndpoint orderEndpoint, CancellationToken cancellationToken);
    /// <summary>
    /// UpdateOrCreate returns an OrderEndpoint, the same as Create.
    /// </summary>
    Task<OrderEndpoint> UpdateOrCreate(OrderEndpoint orderEndpoint, CancellationToken cancellationToken);

    Task<OrderEndpoint> DeleteByName(string name, CancellationToken cancellationToken);
  }
}
