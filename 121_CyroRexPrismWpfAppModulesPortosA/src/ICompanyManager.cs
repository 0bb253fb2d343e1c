/*
 * Asynchronous contract for companies: filtered and partner listings come back as IQueryResult,
 * while save and delete return a single Company.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface ICompanyManager
    {
        Task<IQueryResult<Company>> GetAllAsync(CompanyQuery query, CancellationToken cancellationToken);

        Task<IQueryResult<Company>> GetAllPartnersAsync(CancellationToken cancellationToken);

        Task<Company> CreateOrUpdateAsync(Company company, CancellationToken cancellationToken);

        /// <summary>
        /// Deletion is keyed by a string id.
        /// </summary>
        Task<Company> DeleteAsync(string id, CancellationToken cancellationToken);
    }
}
