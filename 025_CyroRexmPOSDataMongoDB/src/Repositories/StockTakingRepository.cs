/*
 * Persists StockTaking models as StockTakingDto documents in a MongoDB collection whose ids are
 * string ObjectIds generated by the driver. Initialize registers BSON class maps for
 * StockTakingDto and StockTakingItemDto. Each public method then hands off to a protected helper
 * of QueryableMongoRepositoryBase, which was given the mapping provider at construction. Reads,
 * existence checks and deletes are keyed by that generated string id.
 */
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Driver;
using CyroRex.Data.MongoDB;
using CyroRex.Data.MongoDB.Helpers;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    public sealed class StockTakingRepository : QueryableMongoRepositoryBase<StockTaking, StockTakingDto>, IStockTakingRepository
    {
        #region Constructors

        public StockTakingRepository(string connectionString, string collectionName, IQueryableTypePairMappingProvider<StockTaking, StockTakingDto> mappingProvider)
            : base(connectionString, collectionName, mappingProvider)
        {
        }

        #endregion

        #region Methods

        protected override void Initialize()
        {
            var classMapConfig = new System.Action<BsonClassMap<StockTakingDto>>(cm =>
            {
                cm.AutoMap();
                // AutoMap must run first, because IdMemberMap is only populated once it has found
                // the id member. StringObjectIdGenerator fills an unset string id with a new
                // ObjectId in 24-character hex form when a document is inserted, so callers of
                // Create need not supply an id.
                cm.IdMemberMap.SetIdGenerator(StringObjectIdGenerator.Instance);
            });
            BsonClassMapHelper.RegisterClassMapIfMissing(classMapConfig);

            // AutoMap is not called here, so only Plu, ActualQuantity and ExpectedQuantity are
            // serialized and no id member is mapped. Any other member of StockTakingItemDto is
            // neither written nor read until a MapProperty line is added for it.
            var itemClassMapConfig = new System.Action<BsonClassMap<StockTakingItemDto>>(cm =>
            {
                cm.MapProperty(m => m.Plu);
                cm.MapProperty(m => m.ActualQuantity);
                cm.MapProperty(m => m.ExpectedQuantity);
            });
            BsonClassMapHelper.RegisterClassMapIfMissing(itemClassMapConfig);
        }

        #endregion

        #region IStockTakingRepository Implementation

        public Task<StockTaking[]> GetAll(CancellationToken cancellationToken)
        {
            return FindAllInternalAsync(cancellationToken);
        }

        public Task<CyroRex.Data.Querying.IQueryResult<StockTaking>> GetAll(StockTakingQuery query, CancellationToken cancellationToken)
        {
            return this.FindInternalAsync(query, cancellationToken);
        }

        public Task<long> Count(CancellationToken cancellationToken)
        {
            return this.CountInternalAsync(cancellationToken);
        }

        public async Task<long> Count(StockTakingQueryFilter filter, CancellationToken cancellationToken)
        {
            CyroRex.NData.CountOptions<StockTaking> countOptions = new CyroRex.NData.CountOptions<StockTaking>()
            {
                Filter = filter
            };
            // The filter goes into CountOptions so that the options overload of CountInternalAsync
            // applies. The awaited ICountResult is reduced to its Count.
            CyroRex.Data.Querying.ICountResult result = await this.CountInternalAsync(countOptions, cancellationToken);
            return result.Count;
        }

        public Task<StockTaking> Get(string id, CancellationToken cancellationToken)
        {
            return this.FindByIdInternalAsync(id, cancellationToken);
        }

        public Task<bool> Exists(string id, CancellationToken cancellationToken)
        {
            // Existence is tested with a predicate on Id, while Get uses the id-based find helper.
            return this.AnyInternalAsync(m => m.Id == id, cancellationToken);
        }

        public Task<StockTaking> Create(StockTaking stockTaking, CancellationToken cancellationToken)
        {
            return this.InsertInternalAsync(stockTaking, cancellationToken);
        }

        public Task<StockTaking> UpdateOrCreate(StockTaking stockTaking, CancellationToken cancellationToken)
        {
            return SaveInternalAsync(stockTaking, cancellationToken);
        }

        public Task<StockTaking> Delete(string id, CancellationToken cancellationToken)
        {
            // The delete is keyed by the string id the ObjectId generator assigned at insert.
            return DeleteByIdInternalAsync(id, cancellationToken);
        }

        #endregion
    }
}
