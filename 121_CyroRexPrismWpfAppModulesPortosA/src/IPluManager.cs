/*
 * Asynchronous contract for PLUs: full and query-based listings as IQueryResult, single lookups,
 * save, and deletion by string id.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface IPluManager
    {
        Task<IQueryResult<Plu>> GetAllAsync(CancellationToken cancellationToken);

        Task<IQueryResult<Plu>> GetAllAsync(PluQuery query, CancellationToken cancellationToken);

        /// <summary>
        /// GetAsync has two overloads, one keyed by PluId and one by string, while
        /// GetAsyncOrDefault takes only a PluId.
        /// </summary>
        Task<Plu> GetAsync(PluId id, CancellationToken token);

        Task<Plu> GetAsyncOrDefault(PluId id, CancellationToken token);

        Task<Plu> GetAsync(string id, CancellationToken cancellationToken);

        Task<Plu> CreateOrUpdateAsync(Plu plu, CancellationToken cancellationToken);

        Task<Plu> DeleteAsync(string id, CancellationToken cancellationToken);
    }
}
