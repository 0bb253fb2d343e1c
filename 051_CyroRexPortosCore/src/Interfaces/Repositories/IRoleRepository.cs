/*
 * Declares asynchronous storage for roles over IQueryableRepository<Role>, keyed by name. It
 * covers listing and counting, either whole or through a RoleQuery or RoleQueryFilter, plus
 * lookup, existence check, create, update-or-create and delete.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Interfaces.Repositories
{
    public interface IRoleRepository : IQueryableRepository<Role>
    {
        /// <summary>
        /// The new modifier hides any same-signature inherited member, so a call typed as the base
        /// interface binds to the inherited one.
        /// </summary>
        new Task<Role[]> GetAll(CancellationToken cancellationToken);
        Task<IQueryResult<Role>> GetAll(RoleQuery query, CancellationToken cancellationToken);

        Task<Role> GetByName(string name, CancellationToken cancellationToken);

        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(RoleQueryFilter filter, CancellationToken cancellationToken);

        Task<bool> ExistsByName(string name, CancellationToken cancellationToken);

        new Task<Role> Create(Role role, CancellationToken cancellationToken);

        Task<Role> UpdateOrCreate(Role role, CancellationToken cancellationToken);
        Task<Role> DeleteByName(string name, CancellationToken cancellationToken);
    }
}
