/*
 * Order operations, each scoped to a PortosPrincipal: listing as an IQueryable, as an array or as
 * a query result; counting with or without a filter; fetching and deleting by id; processing
 * orders from a ProcessOrdersContext; and setting status. Every method except the IQueryable
 * GetAll is asynchronous and takes a CancellationToken.
 */
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces
{
    public interface IOrderService
    {
        IQueryable<Order> GetAll(PortosPrincipal user);

        Task<Order[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);

        Task<IQueryResult<Order>> GetAll(PortosPrincipal user, OrderQuery query, CancellationToken cancellationToken);

        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);

        Task<long> Count(PortosPrincipal user, OrderQueryFilter filter, CancellationToken cancellationToken);

        Task<Order> Get(PortosPrincipal user, string id, CancellationToken cancellationToken);

        Task<Order> Delete(PortosPrincipal user, string id, CancellationToken cancellationToken);

        Task<Order[]> Process(PortosPrincipal user, ProcessOrdersContext context, CancellationToken cancellationToken);

        /// <summary>
        /// SetStatus has three overloads: one for the order by id, one narrowed by a uint item id
        /// and one narrowed by an endpoint name, each applying an OrderStatusContext.
        /// </summary>
        Task<Order> SetStatus(PortosPrincipal user, string id, OrderStatusContext statusContext, CancellationToken cancellationToken);
        Task<Order> SetStatus(PortosPrincipal user, string id, uint itemId, OrderStatusContext statusContext, CancellationToken cancellationToken);
        Task<Order> SetStatus(PortosPrincipal user, string id, string endpointName, OrderStatusContext statusContext, CancellationToken cancellationToken);
    }
}
