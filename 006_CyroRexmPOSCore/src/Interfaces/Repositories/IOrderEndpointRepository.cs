/*
 * Declares the asynchronous contract for OrderEndpoint records, addressed by name. Each member
 * returns a Task and takes a CancellationToken. GetAll and Count come both unrestricted and with
 * an OrderEndpointQuery or OrderEndpointQueryFilter.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    public interface IOrderEndpointRepository : IQueryableRepository<OrderEndpoint>
    {
        Task<OrderEndpoint[]> GetAll(CancellationToken cancellationToken);
        Task<CyroRex.Data.Querying.IQueryResult<OrderEndpoint>> GetAll(OrderEndpointQuery query, CancellationToken cancellationToken);
        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(OrderEndpointQueryFilter filter, CancellationToken cancellationToken);
        /// <summary>
        /// GetByName, ExistsByName and DeleteByName all use the same name key. Create and
        /// UpdateOrCreate take a whole OrderEndpoint.
        /// </summary>
        Task<OrderEndpoint> GetByName(string name, CancellationToken cancellationToken);
        Task<bool> ExistsByName(string name, CancellationToken cancellationToken);
        Task<OrderEndpoint> Create(OrderEndpoint orderEndpoint, CancellationToken cancellationToken);
        Task<OrderEndpoint> UpdateOrCreate(OrderEndpoint orderEndpoint, CancellationToken cancellationToken);
        Task<OrderEndpoint> DeleteByName(string name, CancellationToken cancellationToken);
    }
}
