/*
 * Asynchronous contract for order endpoints keyed by name: create, update-or-create, delete and
 * lookup by name, plus full and query-filtered listings returned as read-only lists.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface IOrderEndpointManager
    {
        /// <summary>
        /// Kept separate from UpdateOrCreateAsync below, and each returns the endpoint.
        /// </summary>
        Task<OrderEndpoint> CreateAsync(OrderEndpoint orderEndpoint, CancellationToken cancellationToken);

        Task<OrderEndpoint> DeleteByNameAsync(string orderEndpointName, CancellationToken cancellationToken);

        Task<OrderEndpoint> GetByNameAsync(string orderEndpointName, CancellationToken cancellationToken);

        Task<IReadOnlyList<OrderEndpoint>> GetAllAsync(CancellationToken cancellationToken);

        Task<IReadOnlyList<OrderEndpoint>> GetAllAsync(OrderEndpointQuery query, CancellationToken cancellationToken);

        Task<OrderEndpoint> UpdateOrCreateAsync(OrderEndpoint orderEndpoint, CancellationToken cancellationToken);
    }
}
