using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    /// <summary>
    /// Repository contract for Company records, extending IQueryableRepository. It offers
    /// asynchronous listing, counting with an optional filter, and get, existence check, create,
    /// update-or-create and delete by id. Existence can also be checked by name, but no lookup by
    /// name is declared.
    /// </summary>
    public interface ICompanyRepository : IQueryableRepository<Company>
    {
        Task<Company[]> GetAll(CancellationToken cancellationToken);
        Task<IQueryResult<Company>> GetAll(CompanyQuery query, CancellationToken cancellationToken);
        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(CompanyQueryFilter filter, CancellationToken cancellationToken);
        Task<Company> Get(string id, CancellationToken cancellationToken);
        Task<bool> Exists(string id, CancellationToken cancellationToken);
        Task<bool> ExistsByName(string name, CancellationToken cancellationToken);
        Task<Company> Create(Company company, CancellationToken cancellationToken);
        Task<Company> UpdateOrCreate(Company company, CancellationToken cancellationToken);
        Task<Company> Delete(string id, CancellationToken cancellationToken);
    }
}
