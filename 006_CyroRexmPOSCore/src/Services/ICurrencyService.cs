/*
 * Declares per-user operations on currencies: listing as a query or an array, paged querying,
 * counting, and lookup, creation, upsert and deletion keyed by label. The first argument of each
 * member is the acting PortosPrincipal.
 */
namespace CyroRex.mPOS.Core.Services
{
    using CyroRex.Data;
    using JetBrains.Annotations;
    using CyroRex.Data.Querying;
    using CyroRex.Validation;
    using CyroRex.mPOS.Core.Interfaces.Repositories.Queries;
    using CyroRex.mPOS.Core.Models;
    using CyroRex.mPOS.Core.Models.Queries;
    using CyroRex.mPOS.Core.Models.Security;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    public interface ICurrencyService
    {
        /// <summary>
        /// This member is synchronous and cannot be cancelled; it returns an IQueryable that runs
        /// when the caller enumerates it.
        /// </summary>
        IQueryable<Currency> GetAll(
            [NotNull] PortosPrincipal user);

        Task<Currency[]> GetAll(
            [NotNull] PortosPrincipal user,
            CancellationToken cancellationToken);

        /// <summary>
        /// Takes a CurrencyQuery and returns a query result object instead of an array.
        /// </summary>
        Task<IQueryResult<Currency>> GetAll(
            [NotNull] PortosPrincipal user,
            [NotNull] CurrencyQuery query,
            CancellationToken cancellationToken);

        Task<long> Count(
            [NotNull] PortosPrincipal user,
            CancellationToken cancellationToken);

        Task<long> Count(
            [NotNull] PortosPrincipal user,
            [NotNull] CurrencyQueryFilter filter,
            CancellationToken cancellationToken);

        Task<Currency> GetByLabel(
            [NotNull] PortosPrincipal user,
            [NotNull] string label,
            CancellationToken cancellationToken);

        /// <summary>
        /// The JetBrains NotNull marks on user and currency only inform static analysis; they do
        /// not reject null at run time.
        /// </summary>
        Task<Currency> Create(
            [NotNull] PortosPrincipal user,
            [NotNull]Currency currency,
            CancellationToken cancellationToken);

        Task<Currency> UpdateOrCreate(
            [NotNull] PortosPrincipal user,
            [NotNull]Currency currency,
            CancellationToken cancellationToken);

        Task<Currency> DeleteByLabel(
            [NotNull] PortosPrincipal user,
            [NotNull] string label,
            CancellationToken cancellationToken);
    }
}
