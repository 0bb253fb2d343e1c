/*
 * Declares per-user operations on daily sales reports: listing as a query or an array, paged
 * querying, counting, and get, create, upsert and delete by string id. Every member takes the
 * acting PortosPrincipal first. All members except the IQueryable listing are asynchronous and
 * take a cancellation token.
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

    public interface IDailySalesReportService
    {
        /// <summary>
        /// Execution is deferred: the returned IQueryable runs when enumerated, so filters the
        /// caller adds become part of that query.
        /// </summary>
        IQueryable<DailySalesReport> GetAll(
            [NotNull] PortosPrincipal user);

        Task<DailySalesReport[]> GetAll(
            [NotNull] PortosPrincipal user,
            CancellationToken cancellationToken);

        Task<IQueryResult<DailySalesReport>> GetAll(
            [NotNull] PortosPrincipal user,
            [NotNull] DailySalesReportQuery query,
            CancellationToken cancellationToken);

        Task<long> Count(
            [NotNull] PortosPrincipal user,
            CancellationToken cancellationToken);

        Task<long> Count(
            [NotNull] PortosPrincipal user,
            [NotNull] DailySalesReportQueryFilter filter,
            CancellationToken cancellationToken);

        /// <summary>
        /// Reports are addressed by a string id, not by the uint daily sales report number used in
        /// the fiscal interfaces.
        /// </summary>
        Task<DailySalesReport> Get(
            [NotNull] PortosPrincipal user,
            [NotNull] string id,
            CancellationToken cancellationToken);

        Task<DailySalesReport> Create(
            [NotNull] PortosPrincipal user,
            [NotNull] DailySalesReport dailySalesReport,
            CancellationToken cancellationToken);

        Task<DailySalesReport> UpdateOrCreate(
            [NotNull] PortosPrincipal user,
            [NotNull] DailySalesReport dailySalesReport,
            CancellationToken cancellationToken);

        Task<DailySalesReport> Delete(
            [NotNull] PortosPrincipal user,
            [NotNull] string id,
            CancellationToken cancellationToken);
    }
}
