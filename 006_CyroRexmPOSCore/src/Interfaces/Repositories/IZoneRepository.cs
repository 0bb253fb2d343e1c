/*
 * Declares asynchronous storage operations for Zone records, extending the generic queryable
 * repository with listing, filtered counting, create and upsert calls. Single zones are addressed
 * by name.
 */
namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    using CyroRex.mPOS.Core.Models;
    using CyroRex.mPOS.Core.Models.Queries;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IZoneRepository : IQueryableRepository<Zone>
    {
        Task<Zone[]> GetAll(CancellationToken cancellationToken);

        Task<CyroRex.Data.Querying.IQueryResult<Zone>> GetAll(ZoneQuery query, CancellationToken cancellationToken);

        Task<long> Count(CancellationToken cancellationToken);

        Task<long> Count(ZoneQueryFilter filter, CancellationToken cancellationToken);

        Task<Zone> GetByName(string name, CancellationToken cancellationToken);

        /// <summary>
        /// Returns only a flag, so a zone name can be tested without loading the zone.
        /// </summary>
        Task<bool> ExistsByName(string name, CancellationToken cancellationToken);

        Task<Zone> Create(Zone zone, CancellationToken cancellationToken);

        Task<Zone> UpdateOrCreate(Zone zone, CancellationToken cancellationToken);

        Task<Zone> DeleteByName(string name, CancellationToken cancellationToken);
    }
}
