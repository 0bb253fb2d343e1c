/*
 * Persists API keys: it counts them, lists or queries them, looks them up by app id or client id,
 * and creates, upserts or removes them. Every member is asynchronous and takes a cancellation
 * token.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Data.Querying;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.API.Core.Models.Queries;

namespace CyroRex.mPOS.API.Infrastructure.Services
{
    public interface IApiKeyStorage
    {
        Task<long> Count(CancellationToken cancellationToken);

        Task<long> Count(ApiKeyQueryFilter filter, CancellationToken cancellationToken);

        /// <summary>
        /// This query overload wraps its results in an IQueryResult, while the parameterless
        /// overload below returns a plain array.
        /// </summary>
        Task<IQueryResult<ApiKey>> GetAll(ApiKeyQuery query, CancellationToken cancellationToken);

        Task<ApiKey[]> GetAll(CancellationToken cancellationToken);

        Task<ApiKey> GetByAppId(string id, CancellationToken cancellationToken);

        Task<ApiKey> GetByClientId(string clientId, CancellationToken cancellationToken);

        Task<ApiKey> Create(ApiKey apiKey, CancellationToken cancellationToken);

        Task<ApiKey> UpdateOrCreate(ApiKey apiKey, CancellationToken cancellationToken);

        Task<ApiKey> Remove(string id, CancellationToken cancellationToken);
    }
}
