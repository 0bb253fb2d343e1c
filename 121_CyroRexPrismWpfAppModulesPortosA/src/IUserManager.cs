/*
 * Asynchronous contract for user profiles: a query-based listing returned as IQueryResult, plus
 * full and active listings returned as read-only lists.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface IUserManager
    {
        Task<IQueryResult<UserProfile>> GetAllAsync(UserProfileQuery query, CancellationToken cancellationToken);

        Task<IReadOnlyList<UserProfile>> GetAllAsync(CancellationToken cancellationToken);

        Task<IReadOnlyList<UserProfile>> GetAllActiveAsync(CancellationToken cancellationToken);
    }
}
