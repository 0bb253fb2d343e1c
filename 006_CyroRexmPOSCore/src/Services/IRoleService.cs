using AutoMapper;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Services {
    /// <summary>
    /// Declares user-scoped access to Role records keyed by a string name. It offers a deferred
    /// IQueryable, a fetched array, an IQueryResult driven by a RoleQuery, and plain and filtered
    /// counts returned as long. It also provides lookup, upsert, create and delete by name. Every
    /// member takes the PortosPrincipal first.
    /// </summary>
    public interface IRoleService {
        System.Linq.IQueryable<CyroRex.mPOS.Core.Models.Role> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user);
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.Role[]> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, CancellationToken cancellationToken);
        System.Threading.Tasks.Task<CyroRex.Data.Querying.IQueryResult<CyroRex.mPOS.Core.Models.Role>> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, RoleQuery query, CancellationToken cancellationToken);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, CancellationToken cancellationToken);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, RoleQueryFilter filter, CancellationToken cancellationToken);
        /// <summary>
        /// Lookup and delete take the role's string name, while UpdateOrCreate and Create take the
        /// whole Role.
        /// </summary>
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.Role> GetByName(PortosPrincipal user, string roleName, CancellationToken cancellationToken);
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.Role> UpdateOrCreate(PortosPrincipal user, Role role, CancellationToken cancellationToken);
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.Role> Create(PortosPrincipal user, Role role, CancellationToken cancellationToken);
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.Role> DeleteByName(PortosPrincipal user, string roleName, CancellationToken cancellationToken);
    }
}
