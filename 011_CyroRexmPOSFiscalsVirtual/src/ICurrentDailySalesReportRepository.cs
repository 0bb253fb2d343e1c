/*
 * Asynchronous store of one DailySalesReportDto per fiscal name, which can be fetched, written
 * through UpdateOrCreate (which also returns a DTO), or deleted.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Fiscals.Virtual.Models.DTO;
using CyroRex.Math.Extensions;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Fiscals.Virtual
{
	public interface ICurrentDailySalesReportRepository
	{
		Task<DailySalesReportDto> GetByFiscalName(string fiscalName, CancellationToken cancellationToken);
		Task<DailySalesReportDto> UpdateOrCreate(
			string fiscalName, DailySalesReportDto dsr, CancellationToken cancellationToken);
		Task DeleteByFiscalName(string fiscalName, CancellationToken cancellationToken);
	}
}
