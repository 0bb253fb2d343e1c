/*
 * Fiscal storage contract keyed by name, with a separate GetAllActive beside the unfiltered
 * GetAll.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Data.Querying;


namespace CyroRex.Portos.Core.Interfaces.Repositories
{
  public interface IFiscalRepository : IQueryableRepository<Fiscal>
  {
    Task<Fiscal[]> GetAll(CancellationToken cancellationToken);
    Task<IQueryResult<Fiscal>> GetAll(
      FiscalQuery query,
      CancellationToken cancellationToken);
    Task<long> Count(CancellationToken cancellationToken);
    Task<long> Count(FiscalQueryFilter filter, CancellationToken cancellationToken);

    /// <summary>
    /// Takes no argument besides the token and returns an array, like GetAll.
    /// </summary>
    Task<Fiscal[]> GetAllActive(CancellationToken cancellationToken);

    Task<bool> ExistsByName(string name, CancellationToken cancellationToken);
    Task<Fiscal> GetByName(string name, CancellationToken cancellationToken);

    Task<Fiscal> Create(Fiscal fiscal, CancellationToken cancellationToken);
    /// <summary>
    /// Both Create and UpdateOrCreate return a Fiscal.
    /// </summary>
    Task<Fiscal> UpdateOrCreate(Fiscal fiscal, CancellationToken cancellationToken);

    /// <summary>
    /// Deletion takes the same name used by GetByName and ExistsByName.
    /// </summary>
    Task<Fiscal> DeleteByName(string name, CancellationToken cancellationToken);
  }
}
