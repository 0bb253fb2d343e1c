using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    /// <summary>
    /// Repository contract for Currency records, which it addresses by label, extending
    /// IQueryableRepository. It offers asynchronous listing, counting with an optional filter,
    /// lookup, existence check, create, update-or-create and delete. It can also fetch the domestic
    /// currency directly. UpdateOrCreate has a batch overload that takes an array of currencies and
    /// returns an array.
    /// </summary>
    public interface ICurrencyRepository : IQueryableRepository<Currency>
    {
        Task<Currency[]> GetAll(CancellationToken cancellationToken);
        Task<IQueryResult<Currency>> GetAll(CurrencyQuery query, CancellationToken cancellationToken);
        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(CurrencyQueryFilter filter, CancellationToken cancellationToken);
        Task<Currency> GetByLabel(string label, CancellationToken cancellationToken);
        Task<Currency> GetDomestic(CancellationToken cancellationToken);
        Task<bool> ExistsByLabel(string label, CancellationToken cancellationToken);
        Task<Currency> Create(Currency currency, CancellationToken cancellationToken);
        Task<Currency> UpdateOrCreate(Currency currency, CancellationToken cancellationToken);
        Task<Currency[]> UpdateOrCreate(Currency[] currencies, CancellationToken cancellationToken);
        Task<Currency> DeleteByLabel(string label, CancellationToken cancellationToken);
    }
}
