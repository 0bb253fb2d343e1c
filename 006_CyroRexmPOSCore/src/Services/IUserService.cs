/*
 * Declares the user-profile operations, each taking the caller's PortosPrincipal as the first
 * argument. Reads come in three forms: an IQueryable, an awaited array, or an IQueryResult built
 * from a UserProfileQuery. Counts come with and without a UserProfileQueryFilter. Writes take a
 * UserCreateUpdateContext instead of a UserProfile.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Data.Querying;

namespace CyroRex.mPOS.Core.Services
{
    public interface IUserService
    {
        /// <summary>
        /// Returns an IQueryable, so callers can add further LINQ operators before it is
        /// enumerated.
        /// </summary>
        IQueryable<UserProfile> GetAll(PortosPrincipal user);
        Task<UserProfile[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);
        Task<IQueryResult<UserProfile>> GetAll(PortosPrincipal user, UserProfileQuery query, CancellationToken token);
        
        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, UserProfileQueryFilter filter, CancellationToken cancellationToken);
        
        Task<UserProfile> GetByUserName(PortosPrincipal user, string userName, CancellationToken cancellationToken);

        Task<UserProfile> UpdateOrCreate(PortosPrincipal user, UserCreateUpdateContext context, CancellationToken cancellationToken);
        Task<UserProfile> Create(PortosPrincipal user, UserCreateUpdateContext context, CancellationToken cancellationToken);
        Task<UserProfile> DeleteByUserName(PortosPrincipal user, string userName, CancellationToken cancellationToken);
    }
}
