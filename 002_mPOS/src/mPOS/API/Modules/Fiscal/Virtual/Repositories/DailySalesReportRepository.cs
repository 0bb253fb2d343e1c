/*
 * Exposes the core daily sales report repository through the virtual fiscal module's own
 * interface. Each query and cancellation token passes straight through, and the core query result
 * comes back unchanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;

namespace mPOS.API.Modules.Fiscal.Virtual.Repositories
{
    internal sealed class DailySalesReportRepository : CyroRex.mPOS.Fiscals.Virtual.IDailySalesReportRepository
    {
        private readonly IDailySalesReportRepository dsrs;

        public DailySalesReportRepository(IDailySalesReportRepository dsrs)
        {
            // Construction fails on a null inner repository.
            this.dsrs = dsrs ?? throw new ArgumentNullException(nameof(dsrs));
        }

        public Task<IQueryResult<DailySalesReport>> GetAll(CyroRex.mPOS.Core.Models.Queries.DailySalesReportQuery query, CancellationToken cancellationToken)
            => this.dsrs.GetAll(query, cancellationToken);
    }
}
