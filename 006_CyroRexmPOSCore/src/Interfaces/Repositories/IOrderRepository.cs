/*
 * Declares the asynchronous contract for Order records, addressed by a string id. Every member
 * returns a Task and takes a CancellationToken. Listing comes both unrestricted and through an
 * OrderQuery, and counting both unrestricted and through an OrderQueryFilter.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    public interface IOrderRepository : IQueryableRepository<Order>
    {
        Task<Order[]> GetAll(CancellationToken cancellationToken);
        Task<CyroRex.Data.Querying.IQueryResult<Order>> GetAll(OrderQuery query, CancellationToken cancellationToken);
        Task<Order> Get(string id, CancellationToken cancellationToken);
        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(OrderQueryFilter filter, CancellationToken cancellationToken);
        /// <summary>
        /// Exists, Get and Delete share the string id key.
        /// </summary>
        Task<bool> Exists(string id, CancellationToken cancellationToken);
        Task<Order> Create(Order order, CancellationToken cancellationToken);
        Task<Order> UpdateOrCreate(Order order, CancellationToken cancellationToken);
        Task<Order> Delete(string id, CancellationToken cancellationToken);
    }
}
