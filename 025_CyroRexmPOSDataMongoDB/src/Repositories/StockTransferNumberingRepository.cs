/*
 * Keeps StockTransferNumbering models in a MongoDB collection of StockTransferNumberingDto
 * documents. These documents have driver-generated string ObjectId ids and a unique index on Type.
 * Initialize registers the BSON class map. Configure runs the base configuration and then creates
 * the index, so each StockTransferType has at most one numbering document. Public methods delegate
 * to protected helpers of QueryableMongoRepositoryBase: GetByType builds a typed driver filter on
 * Type, while the id-based methods use the generated id.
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
    public sealed class StockTransferNumberingRepository : QueryableMongoRepositoryBase<StockTransferNumbering, StockTransferNumberingDto>, IStockTransferNumberingRepository
    {
        #region Constructors

        public StockTransferNumberingRepository(string connectionString, string collectionName, IQueryableTypePairMappingProvider<StockTransferNumbering, StockTransferNumberingDto> mappingProvider)
            : base(connectionString, collectionName, mappingProvider)
        {
        }

        #endregion

        #region Methods

        protected override void Initialize()
        {
            var classMapConfig = new System.Action<BsonClassMap<StockTransferNumberingDto>>(cm =>
            {
                cm.AutoMap();
                // The generator can only be attached after AutoMap, since IdMemberMap is set once
                // AutoMap finds the id member. Documents inserted without an id receive a new
                // ObjectId string.
                cm.IdMemberMap.SetIdGenerator(StringObjectIdGenerator.Instance);
            });
            BsonClassMapHelper.RegisterClassMapIfMissing(classMapConfig);
        }

        protected override void Configure(IMongoCollection<StockTransferNumberingDto> collection)
        {
            // The base configuration is applied before the index is added, so the base class's own
            // collection setup still happens.
            base.Configure(collection);

            // Because the index is unique, the server rejects with a duplicate key error any
            // insert or update that would give two documents the same Type, such as two numberings
            // for one transfer type. With Sparse false, documents lacking Type are indexed as
            // null, so at most one of those can exist.
            var indexKeyDef = Builders<StockTransferNumberingDto>.IndexKeys.Ascending(m => m.Type);
            var indexOpts = new CreateIndexOptions
            {
                Unique = true,
                Sparse = false
            };
            // CreateOne runs synchronously. MongoDB treats creating an index identical to an
            // existing one as a no-op, so repeated configuration does not fail on that account.
            collection.Indexes.CreateOne(indexKeyDef, indexOpts);
        }

        #endregion

        #region IStockTransferNumberingRepository Implementation

        public Task<StockTransferNumbering[]> GetAll(CancellationToken cancellationToken)
        {
            return FindAllInternalAsync(cancellationToken);
        }

        public Task<CyroRex.Data.Querying.IQueryResult<StockTransferNumbering>> GetAll(StockTransferNumberingQuery query, CancellationToken cancellationToken)
        {
            return FindInternalAsync(query, cancellationToken);
        }

        public Task<long> Count(CancellationToken cancellationToken)
        {
            return this.CountInternalAsync(cancellationToken);
        }

        public async Task<long> Count(StockTransferNumberingQueryFilter filter, CancellationToken cancellationToken)
        {
            CyroRex.NData.CountOptions<StockTransferNumbering> countOptions = new CyroRex.NData.CountOptions<StockTransferNumbering>()
            {
                Filter = filter
            };
            // The filter is wrapped in CountOptions for the options overload of
            // CountInternalAsync, and only the numeric Count of the result is returned.
            CyroRex.Data.Querying.ICountResult result = await this.CountInternalAsync(countOptions, cancellationToken);
            return result.Count;
        }

        public Task<StockTransferNumbering> GetByType(StockTransferType type, CancellationToken cancellationToken)
        {
            // This method is not async, so a cancelled token throws OperationCanceledException
            // directly to the caller before any filter is built, rather than through the returned
            // task.
            cancellationToken.ThrowIfCancellationRequested();

            // The unique index on Type means this equality filter can match at most one document,
            // so the single-result lookup never meets duplicates.
            FilterDefinition<StockTransferNumberingDto> filter = Builders<StockTransferNumberingDto>.Filter.Eq(x => x.Type, type);
            return SingleOrDefaultInternalAsync(filter, cancellationToken);
        }

        public Task<StockTransferNumbering> Get(string id, CancellationToken cancellationToken)
        {
            return FindByIdInternalAsync(id, cancellationToken);
        }

        public Task<bool> Exists(string id, CancellationToken cancellationToken)
        {
            return AnyInternalAsync(x => x.Id == id, cancellationToken);
        }

        public Task<StockTransferNumbering> UpdateOrCreate(StockTransferNumbering stockTransferNumbering, CancellationToken cancellationToken)
        {
            return SaveInternalAsync(stockTransferNumbering, cancellationToken);
        }

        public Task<StockTransferNumbering> Create(StockTransferNumbering stockTransferNumbering, CancellationToken cancellationToken)
        {
            // Creating a numbering for a Type that already has a document fails on the unique Type
            // index.
            return InsertInternalAsync(stockTransferNumbering, cancellationToken);
        }

        public Task<StockTransferNumbering> Delete(string id, CancellationToken cancellationToken)
        {
            return DeleteByIdInternalAsync(id, cancellationToken);
        }

        #endregion
    }
}
