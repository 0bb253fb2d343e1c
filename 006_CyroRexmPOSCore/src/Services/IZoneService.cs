/*
 * Declares the zone operations, each taking the caller's PortosPrincipal first. Zones are looked
 * up and deleted by name. UpdateOrCreate and Create take a whole Zone. Reads come as an
 * IQueryable, an awaited array, or an IQueryResult from a ZoneQuery. Count takes an optional
 * ZoneQueryFilter.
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
    public interface IZoneService
    {
        IQueryable<Zone> GetAll(PortosPrincipal user);
        Task<Zone[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);
        Task<IQueryResult<Zone>> GetAll(PortosPrincipal user, ZoneQuery query, CancellationToken cancellationToken);
        
        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, ZoneQueryFilter filter, CancellationToken cancellationToken);
        
        Task<Zone> GetByName(PortosPrincipal user, string zoneName, CancellationToken cancellationToken);

        Task<Zone> UpdateOrCreate(PortosPrincipal user, Zone zone, CancellationToken cancellationToken);
        Task<Zone> Create(PortosPrincipal user, Zone zone, CancellationToken cancellationToken);
        Task<Zone> DeleteByName(PortosPrincipal user, string zoneName, CancellationToken cancellationToken);
    }
}
