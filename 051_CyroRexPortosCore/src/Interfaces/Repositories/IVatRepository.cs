/*
 * Declares asynchronous storage for VAT entries over IQueryableRepository<Vat>, keyed by
 * VatCategory rather than a string. It covers listing and counting, whole or through VatQuery and
 * VatQueryFilter, plus get, exists and delete by category, create and update-or-create.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Interfaces.Repositories
{
    public interface IVatRepository : IQueryableRepository<Vat>
    {
        new Task<Vat[]> GetAll(CancellationToken cancellationToken);
        Task<IQueryResult<Vat>> GetAll(VatQuery query, CancellationToken cancellationToken);

        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(VatQueryFilter filter, CancellationToken cancellationToken);

        /// <summary>
        /// Returns Vat?, so a null result must be handled, whereas DeleteByCategory returns a
        /// non-nullable Vat.
        /// </summary>
        Task<Vat?> GetByCategory(VatCategory vatCategory, CancellationToken cancellationToken);

        Task<bool> ExistsByCategory(VatCategory vatCategory, CancellationToken cancellationToken);

        new Task<Vat> Create(Vat vat, CancellationToken cancellationToken);

        Task<Vat> UpdateOrCreate(Vat vat, CancellationToken cancellationToken);
        Task<Vat> DeleteByCategory(VatCategory vatCategory, CancellationToken cancellationToken);
    }
}
