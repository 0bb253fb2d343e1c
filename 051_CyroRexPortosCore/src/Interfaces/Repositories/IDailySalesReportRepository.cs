/*
 * Daily sales report storage contract. A report can be reached by id, or by the triple of fiscal
 * name, report number and fiscal memory serial number.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Data.Querying;


namespace CyroRex.Portos.Core.Interfaces.Repositories
{
  public interface IDailySalesReportRepository : IQueryableRepository<DailySalesReport>
  {
    Task<DailySalesReport[]> GetAll(CancellationToken cancellationToken);
    Task<IQueryResult<DailySalesReport>> GetAll(
      DailySalesReportQuery query,
      CancellationToken cancellationToken);
    Task<long> Count(CancellationToken cancellationToken);
    Task<long> Count(DailySalesReportQueryFilter filter, CancellationToken cancellationToken);

    Task<DailySalesReport> Get(string id, CancellationToken cancellationToken);
    /// <summary>
    /// All three values are passed together. The report number is a uint, so it cannot be negative.
    /// </summary>
    Task<DailySalesReport> Get(string fiscalName, uint dailySalesReportNumber, string fiscalMemorySerialNumber, CancellationToken cancellationToken);
    Task<bool> Exists(string id, CancellationToken cancellationToken);

    /// <summary>
    /// Looks up by fiscal name alone and returns a single report rather than an array.
    /// </summary>
    Task<DailySalesReport> GetCurrentByFiscalName(string fiscalName, CancellationToken cancellationToken);

    Task<DailySalesReport> Create(DailySalesReport dsr, CancellationToken cancellationToken);
    Task<DailySalesReport> UpdateOrCreate(DailySalesReport dsr, CancellationToken cancellationToken);
    /// <summary>
    /// Unlike the label- and name-keyed repositories, deletion here takes the id.
    /// </summary>
    Task<DailySalesReport> Delete(string id, CancellationToken cancellationToken);
  }
}
