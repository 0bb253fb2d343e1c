/*
 * Declares user-scoped access to OrderEndpoint records keyed by a string name. It offers a
 * deferred IQueryable, a fetched array, an IQueryResult driven by an OrderEndpointQuery, and plain
 * and filtered counts returned as long. It also provides lookup, create, upsert and delete by
 * name. Every member takes the PortosPrincipal first, and every member except the IQueryable
 * GetAll also takes a CancellationToken.
 */
using AutoMapper;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Services {
    public interface IOrderEndpointService {
        /// <summary>
        /// This is the only synchronous member. The IQueryable it returns leaves filtering, paging
        /// and execution to the caller.
        /// </summary>
        System.Linq.IQueryable<CyroRex.mPOS.Core.Models.OrderEndpoint> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user);
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.OrderEndpoint[]> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<CyroRex.Data.Querying.IQueryResult<CyroRex.mPOS.Core.Models.OrderEndpoint>> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, CyroRex.mPOS.Core.Models.Queries.OrderEndpointQuery query, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, CyroRex.mPOS.Core.Models.Queries.OrderEndpointQueryFilter filter, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// Lookup and delete identify a record by its string name, while Create and UpdateOrCreate
        /// take the whole OrderEndpoint.
        /// </summary>
        System.Threading.Tasks.Task<OrderEndpoint> GetByName(PortosPrincipal user, string orderEndpointName, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<OrderEndpoint> Create(PortosPrincipal user, OrderEndpoint orderEndpoint, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<OrderEndpoint> UpdateOrCreate(PortosPrincipal user, OrderEndpoint orderEndpoint, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<OrderEndpoint> DeleteByName(PortosPrincipal user, string orderEndpointName, System.Threading.CancellationToken cancellationToken);
    }
}
