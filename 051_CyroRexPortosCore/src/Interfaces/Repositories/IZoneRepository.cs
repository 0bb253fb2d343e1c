/*
 * Declares asynchronous storage for zones over IQueryableRepository<Zone>, addressed by name. It
 * covers listing and counting, whole or through ZoneQuery and ZoneQueryFilter, plus lookup,
 * existence check, create, update-or-create and delete by name.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Interfaces.Repositories
{
    public interface IZoneRepository : IQueryableRepository<Zone>
    {
        new Task<Zone[]> GetAll(CancellationToken cancellationToken);
        Task<IQueryResult<Zone>> GetAll(ZoneQuery query, CancellationToken cancellationToken);

        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(ZoneQueryFilter filter, CancellationToken cancellationToken);

        Task<Zone> GetByName(string name, CancellationToken cancellationToken);

        Task<bool> ExistsByName(string name, CancellationToken cancellationToken);

        /// <summary>
        /// The new modifier hides any same-signature inherited Create for callers typed as
        /// IZoneRepository.
        /// </summary>
        new Task<Zone> Create(Zone zone, CancellationToken cancellationToken);

        Task<Zone> UpdateOrCreate(Zone zone, CancellationToken cancellationToken);
        Task<Zone> DeleteByName(string name, CancellationToken cancellationToken);
    }
}
