/*
 * Defines order endpoint storage in which each call acts for a PortosPrincipal and each endpoint
 * is addressed by name. Reads come as a composable IQueryable, a loaded array or an
 * OrderEndpointQuery result; Count returns long, optionally filtered. Create, UpdateOrCreate and
 * DeleteByName each return an OrderEndpoint.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Services
{
    public interface IOrderEndpointService
    {
		IQueryable<OrderEndpoint> GetAll(PortosPrincipal user);

        Task<OrderEndpoint[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);

        Task<IQueryResult<OrderEndpoint>> GetAll(PortosPrincipal user, OrderEndpointQuery query, CancellationToken cancellationToken);

        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);

        Task<long> Count(PortosPrincipal user, OrderEndpointQueryFilter filter, CancellationToken cancellationToken);

        /// <summary>
        /// The name here is the same key that DeleteByName takes.
        /// </summary>
        Task<OrderEndpoint> GetByName(PortosPrincipal user, String orderEndpointName, CancellationToken cancellationToken);

        Task<OrderEndpoint> Create(PortosPrincipal user, OrderEndpoint orderEndpoint, CancellationToken cancellationToken);

        Task<OrderEndpoint> UpdateOrCreate(PortosPrincipal user, OrderEndpoint orderEndpoint, CancellationToken cancellationToken);

        Task<OrderEndpoint> DeleteByName(PortosPrincipal user, String orderEndpointName, CancellationToken cancellationToken);
    }
}
