/*
 * Asynchronous contract for zones keyed by name: lookup, a full listing, and separate create,
 * update-or-create and delete operations.
 */
using CyroRex.Portos.Core.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface IZoneManager
    {
        Task<Zone> GetByNameAsync(string zoneName, CancellationToken cancellationToken);
        Task<IReadOnlyList<Zone>> GetAllAsync(CancellationToken cancellationToken);
        Task<Zone> CreateAsync(Zone zone, CancellationToken cancellationToken);
        Task<Zone> UpdateOrCreateAsync(Zone zone, CancellationToken cancellationToken);
        Task<Zone> DeleteByNameAsync(string zoneName, CancellationToken cancellationToken);
    }
}
