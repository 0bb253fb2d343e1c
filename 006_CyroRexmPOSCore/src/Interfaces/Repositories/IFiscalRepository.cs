/*
 * Declares the asynchronous contract for Fiscal records, addressed by name. Every member returns a
 * Task and accepts a CancellationToken. Listing and counting work either over everything or
 * through a FiscalQuery or FiscalQueryFilter.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    public interface IFiscalRepository : IQueryableRepository<Fiscal>
    {
        Task<Fiscal[]> GetAll(CancellationToken cancellationToken);
        Task<CyroRex.Data.Querying.IQueryResult<Fiscal>> GetAll(FiscalQuery query, CancellationToken cancellationToken);
        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(FiscalQueryFilter filter, CancellationToken cancellationToken);
        /// <summary>
        /// GetAllActive takes no filter argument, so selecting the active records is left to the
        /// implementation.
        /// </summary>
        Task<Fiscal[]> GetAllActive(CancellationToken cancellationToken);
        Task<bool> ExistsByName(string name, CancellationToken cancellationToken);
        Task<Fiscal> GetByName(string name, CancellationToken cancellationToken);
        Task<Fiscal> Create(Fiscal fiscal, CancellationToken cancellationToken);
        Task<Fiscal> UpdateOrCreate(Fiscal fiscal, CancellationToken cancellationToken);
        Task<Fiscal> DeleteByName(string name, CancellationToken cancellationToken);
    }
}
