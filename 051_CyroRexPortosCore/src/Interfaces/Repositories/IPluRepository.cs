/*
 * Plu storage contract where an item can be fetched either by a PluId value or by a string id,
 * while Exists and Delete take only the string id.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Data.Querying;


namespace CyroRex.Portos.Core.Interfaces.Repositories
{
  public interface IPluRepository : IQueryableRepository<Plu>
  {
    Task<Plu[]> GetAll(CancellationToken cancellationToken);
    Task<IQueryResult<Plu>> GetAll(PluQuery query, CancellationToken cancellationToken);
    Task<Plu> Get(PluId pluId, CancellationToken cancellationToken);
    Task<Plu> Get(string id, CancellationToken cancellationToken);
    Task<long> Count(CancellationToken cancellationToken);
    Task<long> Count(PluQueryFilter filter, CancellationToken cancellationToken);
    Task<bool> Exists(string id, CancellationToken cancellationToken);

    Task<Plu> Create(Plu item, CancellationToken cancellationToken);
    Task<Plu> UpdateOrCreate(Plu item, CancellationToken cancellationToken);
    /// <summary>
    /// Batch UpdateOrCreate takes and returns arrays, alongside the single-item form.
    /// </summary>
    Task<Plu[]> UpdateOrCreate(Plu[] items, CancellationToken cancellationToken);

    Task<Plu> Delete(string id, CancellationToken cancellationToken);
  }
}
