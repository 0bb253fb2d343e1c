/*
 * Defines currency storage in which every call carries the acting PortosPrincipal and each
 * currency is addressed by its label. The three GetAll overloads differ in shape: an IQueryable
 * for composing LINQ, a loaded array, or a CurrencyQuery-driven IQueryResult.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Services
{
    public interface ICurrencyService
    {
        IQueryable<Currency> GetAll(PortosPrincipal user);
        
        Task<Currency[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);
        
        Task<IQueryResult<Currency>> GetAll(PortosPrincipal user, CurrencyQuery query, CancellationToken cancellationToken);
        
        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
        
        Task<long> Count(PortosPrincipal user, CurrencyQueryFilter filter, CancellationToken cancellationToken);
        
        Task<Currency> GetByLabel(PortosPrincipal user, String label, CancellationToken cancellationToken);

        Task<Currency> Create(PortosPrincipal user, Currency currency, CancellationToken cancellationToken);
        
        /// <summary>
        /// Upsert keyed by the same label that GetByLabel and DeleteByLabel use; it returns a
        /// Currency.
        /// </summary>
        Task<Currency> UpdateOrCreate(PortosPrincipal user, Currency currency, CancellationToken cancellationToken);
        
        Task<Currency> DeleteByLabel(PortosPrincipal user, String label, CancellationToken cancellationToken);
    }
}
