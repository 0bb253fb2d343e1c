/*
 * Asynchronous query for the daily sales reports matching a DailySalesReportQuery, returned inside
 * an IQueryResult.
 */
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Fiscals.Virtual
{
	public interface IDailySalesReportRepository
	{
		Task<IQueryResult<DailySalesReport>> GetAll(DailySalesReportQuery query, CancellationToken cancellationToken);
	}
}
