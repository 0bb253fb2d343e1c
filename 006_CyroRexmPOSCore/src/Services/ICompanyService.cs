/*
 * Declares per-user operations on companies: listing as a query or an array, paged querying,
 * counting, and lookup, creation, upsert and deletion by string id. The acting PortosPrincipal is
 * the first argument of every member.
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

    public interface ICompanyService
    {
        /// <summary>
        /// Returns an IQueryable and takes no cancellation token; the query runs only when the
        /// caller enumerates it.
        /// </summary>
        IQueryable<Company> GetAll(
            [NotNull] PortosPrincipal user);

        Task<Company[]> GetAll(
            [NotNull] PortosPrincipal user,
            CancellationToken cancellationToken);

        Task<IQueryResult<Company>> GetAll(
            [NotNull] PortosPrincipal user,
            [NotNull] CompanyQuery query,
            CancellationToken cancellationToken);

        Task<long> Count(
            [NotNull] PortosPrincipal user,
            CancellationToken cancellationToken);

        /// <summary>
        /// Counts only the companies that match the filter; the overload above counts all of them.
        /// </summary>
        Task<long> Count(
            [NotNull] PortosPrincipal user,
            [NotNull] CompanyQueryFilter filter,
            CancellationToken cancellationToken);

        /// <summary>
        /// Companies are addressed here by a string id, while several sibling services use a label,
        /// a card id or a name.
        /// </summary>
        Task<Company> Get(
            [NotNull] PortosPrincipal user,
            [NotNull] string id,
            CancellationToken cancellationToken);

        Task<Company> Create(
            [NotNull] PortosPrincipal user,
            [NotNull] Company company,
            CancellationToken cancellationToken);

        Task<Company> UpdateOrCreate(
            [NotNull] PortosPrincipal user,
            [NotNull] Company company,
            CancellationToken cancellationToken);

        Task<Company> Delete(
            [NotNull] PortosPrincipal user,
            [NotNull] string id,
            CancellationToken cancellationToken);
    }
}
