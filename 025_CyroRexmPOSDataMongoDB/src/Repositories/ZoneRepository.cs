/*
 * Stores zones in a MongoDB collection through the generic queryable repository base, paired with
 * ZoneDto by the mapping provider given to the constructor. Initialize makes Name the document id.
 * Each IZoneRepository method delegates to one base operation, and the zone name serves as the key
 * for lookup, existence checks and deletion.
 */
using MongoDB.Bson.Serialization;
using CyroRex.Data.MongoDB;
using CyroRex.Data.MongoDB.Helpers;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.NData;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    public sealed class ZoneRepository : QueryableMongoRepositoryBase<Zone, ZoneDto>, IZoneRepository
    {
        public ZoneRepository(string connectionString, string collectionName, IQueryableTypePairMappingProvider<Zone, ZoneDto> mappingProvider) : base(connectionString, collectionName, mappingProvider)
        { }

        protected override void Initialize()
        {
            BsonClassMapHelper.RegisterClassMapIfMissing<ZoneDto>(cm =>
            {
                cm.AutoMap();
                // Name becomes _id, which MongoDB keeps unique within a collection, so no two
                // zones can share a name.
                cm.SetIdMember(cm.GetMemberMap(m => m.Name));
            });
        }

        #region IZoneRepository
        public Task<Zone[]> GetAll(CancellationToken cancellationToken)
        {
            return this.FindAllInternalAsync(cancellationToken);
        }

        public Task<IQueryResult<Zone>> GetAll(ZoneQuery query, CancellationToken cancellationToken)
        {
            return this.FindInternalAsync(query, cancellationToken);
        }

        public Task<long> Count(CancellationToken cancellationToken)
        {
            return this.CountInternalAsync(cancellationToken);
        }

        public async Task<long> Count(ZoneQueryFilter filter, CancellationToken cancellationToken)
        {
            // Wraps the filter in count options and returns only the Count from the base result.
            var options = new CyroRex.NData.CountOptions<Zone> { Filter = filter };
            var result = await this.CountInternalAsync(options, cancellationToken);
            return result.Count;
        }

        public Task<Zone> GetByName(string name, CancellationToken cancellationToken)
        {
            // Matches on the id field, so at most one zone can be found; ExistsByName applies the
            // same test.
            return this.SingleOrDefaultInternalAsync(m => m.Name == name, cancellationToken);
        }

        public Task<bool> ExistsByName(string name, CancellationToken cancellationToken)
        {
            return this.AnyInternalAsync(m => m.Name == name, cancellationToken);
        }

        public Task<Zone> Create(Zone zone, CancellationToken cancellationToken)
        {
            // Create calls the base insert, while UpdateOrCreate calls the base save; that choice
            // is their only difference.
            return this.InsertInternalAsync(zone, cancellationToken);
        }

        public Task<Zone> UpdateOrCreate(Zone zone, CancellationToken cancellationToken)
        {
            return this.SaveInternalAsync(zone, cancellationToken);
        }

        public Task<Zone> DeleteByName(string name, CancellationToken cancellationToken)
        {
            // The name is passed directly as the id value, which fits the id mapping set in
            // Initialize.
            return this.DeleteByIdInternalAsync(name, cancellationToken);
        }
        #endregion
    }
}
