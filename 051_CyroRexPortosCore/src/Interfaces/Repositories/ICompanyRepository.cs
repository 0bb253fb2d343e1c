/*
 * Company storage contract extending IQueryableRepository. Companies are addressed by a string id
 * and can also be checked by name.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Data.Querying;


namespace CyroRex.Portos.Core.Interfaces.Repositories
{
  public interface ICompanyRepository : IQueryableRepository<Company>
  {
    Task<Company[]> GetAll(CancellationToken cancellationToken);
    /// <summary>
    /// The CompanyQuery overload returns an IQueryResult, while the token-only overload returns the
    /// whole set as an array.
    /// </summary>
    Task<IQueryResult<Company>> GetAll(
      CompanyQuery query,
      CancellationToken cancellationToken);
    Task<long> Count(CancellationToken cancellationToken);
    Task<long> Count(CompanyQueryFilter filter, CancellationToken cancellationToken);

    Task<Company> Get(string id, CancellationToken cancellationToken);
    Task<bool> Exists(string id, CancellationToken cancellationToken);
    /// <summary>
    /// Here the name is used only for an existence test; Get and Delete both take the id.
    /// </summary>
    Task<bool> ExistsByName(string name, CancellationToken cancellationToken);

    Task<Company> Create(Company company, CancellationToken cancellationToken);
    Task<Company> UpdateOrCreate(Company company, CancellationToken cancellationToken);

    Task<Company> Delete(string id, CancellationToken cancellationToken);
  }
}
