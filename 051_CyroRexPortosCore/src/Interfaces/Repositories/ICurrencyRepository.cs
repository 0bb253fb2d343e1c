/*
 * Currency storage contract keyed by label, with a dedicated lookup for the domestic currency and
 * a batch form of UpdateOrCreate.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Data.Querying;


namespace CyroRex.Portos.Core.Interfaces.Repositories
{
  public interface ICurrencyRepository : IQueryableRepository<Currency>
  {
    Task<Currency[]> GetAll(CancellationToken cancellationToken);
    Task<IQueryResult<Currency>> GetAll(
      CurrencyQuery query,
      CancellationToken cancellationToken);
    /// <summary>
    /// Count returns long. The filter overload takes a CurrencyQueryFilter rather than a full
    /// CurrencyQuery.
    /// </summary>
    Task<long> Count(CancellationToken cancellationToken);
    Task<long> Count(CurrencyQueryFilter filter, CancellationToken cancellationToken);

    Task<Currency> GetByLabel(string label, CancellationToken cancellationToken);
    
    /// <summary>
    /// When there's no domestic currency exception is thrown.
    /// </summary>
    Task<Currency> GetDomestic(CancellationToken cancellationToken);
    Task<bool> ExistsByLabel(string label, CancellationToken cancellationToken);

    Task<Currency> Create(Currency currency, CancellationToken cancellationToken);
    Task<Currency> UpdateOrCreate(Currency currency, CancellationToken cancellationToken);
    /// <summary>
    /// The batch overload takes and returns an array alongside the single-currency form.
    /// </summary>
    Task<Currency[]> UpdateOrCreate(Currency[] currencies, CancellationToken cancellationToken);

    /// <summary>
    /// Deletion is keyed by label, matching GetByLabel and ExistsByLabel.
    /// </summary>
    Task<Currency> DeleteByLabel(string label, CancellationToken cancellationToken);
  }
}
