/*
 * Declares the asynchronous contract for Role records, addressed by name. Each member returns a
 * Task and takes a CancellationToken. GetAll and Count come both unrestricted and narrowed by a
 * RoleQuery or RoleQueryFilter.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    public interface IRoleRepository : IQueryableRepository<Role>
    {
        Task<Role[]> GetAll(CancellationToken cancellationToken);
        Task<CyroRex.Data.Querying.IQueryResult<Role>> GetAll(RoleQuery query, CancellationToken cancellationToken);
        Task<Role> GetByName(string name, CancellationToken cancellationToken);
        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(RoleQueryFilter filter, CancellationToken cancellationToken);
        /// <summary>
        /// Existence check and delete use the same name key as GetByName.
        /// </summary>
        Task<bool> ExistsByName(string name, CancellationToken cancellationToken);
        Task<Role> Create(Role role, CancellationToken cancellationToken);
        Task<Role> UpdateOrCreate(Role role, CancellationToken cancellationToken);
        Task<Role> DeleteByName(string name, CancellationToken cancellationToken);
    }
}
