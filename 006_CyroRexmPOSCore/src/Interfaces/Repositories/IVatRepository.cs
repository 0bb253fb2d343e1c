/*
 * Declares asynchronous storage operations for Vat records, extending the generic queryable
 * repository with listing, filtered counting, create and upsert calls. Single records are
 * addressed by their byte category number.
 */
namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    using CyroRex.mPOS.Core.Models;
    using CyroRex.mPOS.Core.Models.Queries;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IVatRepository : IQueryableRepository<Vat>
    {
        Task<Vat[]> GetAll(CancellationToken cancellationToken);

        Task<CyroRex.Data.Querying.IQueryResult<Vat>> GetAll(VatQuery query, CancellationToken cancellationToken);

        Task<long> Count(CancellationToken cancellationToken);

        Task<long> Count(VatQueryFilter filter, CancellationToken cancellationToken);

        Task<Vat> GetByCategory(byte number, CancellationToken cancellationToken);

        /// <summary>
        /// Returns only a flag, so a category can be tested without loading the Vat record.
        /// </summary>
        Task<bool> ExistsByCategory(byte number, CancellationToken cancellationToken);

        Task<Vat> Create(Vat vat, CancellationToken cancellationToken);

        Task<Vat> UpdateOrCreate(Vat vat, CancellationToken cancellationToken);

        Task<Vat> DeleteByCategory(byte number, CancellationToken cancellationToken);
    }
}
