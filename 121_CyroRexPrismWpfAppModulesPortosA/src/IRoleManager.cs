/*
 * Asynchronous contract for roles: a query-based listing returned as IQueryResult and a lookup by
 * role name.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface IRoleManager
    {
        Task<IQueryResult<Role>> GetAllAsync(RoleQuery query, CancellationToken token);

        Task<Role> GetByNameAsync(string roleName, CancellationToken token);
    }
}
