/*
 * Defines storage of daily sales reports keyed by string id, with each call made for a
 * PortosPrincipal. Reads and counts follow the shared GetAll and Count pattern. Beyond create,
 * upsert and delete, CloseManually acts on a report by id and returns the resulting
 * DailySalesReport.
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
    public interface IDailySalesReportService
    {
        IQueryable<DailySalesReport> GetAll(PortosPrincipal user);

        Task<DailySalesReport[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);

        Task<IQueryResult<DailySalesReport>> GetAll(PortosPrincipal user, DailySalesReportQuery query, CancellationToken cancellationToken);

        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);

        Task<long> Count(PortosPrincipal user, DailySalesReportQueryFilter filter, CancellationToken cancellationToken);

        Task<DailySalesReport> Get(PortosPrincipal user, String id, CancellationToken cancellationToken);


        Task<DailySalesReport> Create(PortosPrincipal user, DailySalesReport dailySalesReport, CancellationToken cancellationToken);

        Task<DailySalesReport> UpdateOrCreate(PortosPrincipal user, DailySalesReport dailySalesReport, CancellationToken cancellationToken);

        /// <summary>
        /// Takes only the report id, not a report object, and returns a DailySalesReport.
        /// </summary>
        Task<DailySalesReport> CloseManually(PortosPrincipal user, String id, CancellationToken cancellationToken);

        Task<DailySalesReport> Delete(PortosPrincipal user, String id, CancellationToken cancellationToken);
    }
}
