/*
 * Asynchronous contract for currencies: a filtered list, lookup by label, a call for the domestic
 * currency, deletion, and separate create and create-or-update operations.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface ICurrencyManager
    {
        Task<Currency> CreateAsync(Currency currency, CancellationToken cancellationToken);

        Task<Currency> CreateOrUpdateAsync(Currency currency, CancellationToken cancellationToken);

        /// <summary>
        /// Deletion is keyed by label, the same key that GetByLabelAsync uses.
        /// </summary>
        Task<Currency> DeleteAsync(string label, CancellationToken cancellationToken);

        Task<IReadOnlyList<Currency>> GetAllAsync(CurrencyQuery query, CancellationToken cancellationToken);

        Task<Currency> GetByLabelAsync(string label, CancellationToken cancellationToken);

        /// <summary>
        /// Takes no key, so the choice of which currency comes back lies with the implementation.
        /// </summary>
        Task<Currency> GetDomesticAsync(CancellationToken cancellationToken);
    }
}
