/*
 * Asynchronous, cancellable operations on API keys, each performed on behalf of a principal. They
 * cover counting all keys or those matching a filter, listing through a query or in full, fetching
 * or removing by id, and creating or upserting from a create/update context.
 */
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.API.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.API.Services
{
    public interface IApiKeyService
    {
        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);

        Task<long> Count(PortosPrincipal user, ApiKeyQueryFilter filter, CancellationToken cancellationToken);

        Task<IQueryResult<ApiKey>> GetAll(PortosPrincipal user, ApiKeyQuery query, CancellationToken cancellationToken);

        /// <summary>
        /// Unlike the query overload, this one takes no query object and returns a plain array.
        /// </summary>
        Task<ApiKey[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);

        Task<ApiKey> Get(PortosPrincipal user, string id, CancellationToken cancellationToken);

        Task<ApiKey> Create(PortosPrincipal user, ApiKeyCreateUpdateContext context, CancellationToken cancellationToken);

        Task<ApiKey> UpdateOrCreate(PortosPrincipal user, ApiKeyCreateUpdateContext context, CancellationToken cancellationToken);

        Task<ApiKey> Remove(PortosPrincipal user, string id, CancellationToken cancellationToken);
    }
}
