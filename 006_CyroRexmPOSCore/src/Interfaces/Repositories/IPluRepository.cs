/*
 * Declares the asynchronous contract for Plu records. Each member returns a Task and takes a
 * CancellationToken. Listing and counting accept an optional PluQuery or PluQueryFilter.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    public interface IPluRepository : IQueryableRepository<Plu>
    {
        Task<Plu[]> GetAll(CancellationToken cancellationToken);
        Task<CyroRex.Data.Querying.IQueryResult<Plu>> GetAll(PluQuery query, CancellationToken cancellationToken);
        /// <summary>
        /// Get has two overloads, one taking a PluId and one a string id. Exists and Delete take
        /// only the string id.
        /// </summary>
        Task<Plu> Get(PluId pluId, CancellationToken cancellationToken);
        Task<Plu> Get(string id, CancellationToken cancellationToken);
        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(PluQueryFilter filter, CancellationToken cancellationToken);
        Task<bool> Exists(string id, CancellationToken cancellationToken);
        Task<Plu> Create(Plu item, CancellationToken cancellationToken);
        Task<Plu> UpdateOrCreate(Plu item, CancellationToken cancellationToken);
        /// <summary>
        /// This batch overload of UpdateOrCreate takes and returns a Plu array.
        /// </summary>
        Task<Plu[]> UpdateOrCreate(Plu[] items, CancellationToken cancellationToken);
        Task<Plu> Delete(string id, CancellationToken cancellationToken);
    }
}
