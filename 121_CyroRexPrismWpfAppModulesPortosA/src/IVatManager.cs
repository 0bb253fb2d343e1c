/*
 * Asynchronous contract for VAT entries: filtered and full listings, and lookup, save and delete
 * keyed by VatCategory.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface IVatManager
    {
        Task<IReadOnlyList<Vat>> GetAllAsync(VatQuery query, CancellationToken cancellationToken);

        Task<IReadOnlyList<Vat>> GetAllAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Lookup and deletion both use VatCategory as the key, not a string id.
        /// </summary>
        Task<Vat> GetByCategoryAsync(VatCategory category, CancellationToken cancellationToken);
        Task<Vat> CreateOrUpdateAsync(Vat vat, CancellationToken cancellationToken);
        Task<Vat> DeleteByCategoryAsync(VatCategory category, CancellationToken cancellationToken);
    }
}
