/*
 * Declares per-user operations on customers: listing as a query or an array, paged querying,
 * counting, and lookup, creation, upsert and deletion keyed by card id. The acting PortosPrincipal
 * comes first in every member.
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

    public interface ICustomerService
    {
        /// <summary>
        /// Returns an IQueryable and takes no cancellation token; its query executes only when
        /// enumerated.
        /// </summary>
        IQueryable<Customer> GetAll(
            [NotNull] PortosPrincipal user);

        Task<Customer[]> GetAll(
            [NotNull] PortosPrincipal user,
            CancellationToken cancellationToken);

        Task<IQueryResult<Customer>> GetAll(
            [NotNull] PortosPrincipal user,
            [NotNull] CustomerQuery query,
            CancellationToken cancellationToken);

        Task<long> Count(
            [NotNull] PortosPrincipal user,
            CancellationToken cancellationToken);

        /// <summary>
        /// Counts only the customers that match the filter; the overload above counts all of them.
        /// </summary>
        Task<long> Count(
            [NotNull] PortosPrincipal user,
            [NotNull] CustomerQueryFilter filter,
            CancellationToken cancellationToken);

        /// <summary>
        /// Both lookup and deletion take the card id string as the key.
        /// </summary>
        Task<Customer> GetByCardId(
            [NotNull] PortosPrincipal user,
            [NotNull] string cardId,
            CancellationToken cancellationToken);

        /// <summary>
        /// NotNull here is an analysis hint only and adds no null check at run time.
        /// </summary>
        Task<Customer> Create(
            [NotNull] PortosPrincipal user,
            [NotNull] Customer customer,
            CancellationToken cancellationToken);

        Task<Customer> UpdateOrCreate(
            [NotNull] PortosPrincipal user,
            [NotNull] Customer customer,
            CancellationToken cancellationToken);

        Task<Customer> DeleteByCardId(
            [NotNull] PortosPrincipal user,
            [NotNull] string cardId,
            CancellationToken cancellationToken);
    }
}
