/*
 * Stores Stock models in a MongoDB collection as StockDto documents, with each stock's Name
 * serving as the document _id. Initialize registers the BSON class map for StockDto. Every public
 * method passes straight to a protected helper of QueryableMongoRepositoryBase, which receives the
 * mapping provider given at construction. Because the name is the key, lookups, existence checks
 * and deletion all take a name rather than a separate id.
 */
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using CyroRex.Data.MongoDB;
using CyroRex.Data.MongoDB.Helpers;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    public sealed class StockRepository : QueryableMongoRepositoryBase<Stock, StockDto>, IStockRepository
    {
        #region Constructors

        public StockRepository(string connectionString, string collectionName, IQueryableTypePairMappingProvider<Stock, StockDto> mappingProvider)
            : base(connectionString, collectionName, mappingProvider)
        {
        }

        #endregion

        #region Methods

        protected override void Initialize()
        {
            var classMapConfig = new System.Action<BsonClassMap<StockDto>>(cm =>
            {
                cm.AutoMap();
                // AutoMap maps members by convention, and overriding the id member afterwards
                // makes Name the _id. MongoDB keeps _id unique within a collection, so only one
                // document can exist per stock name: a second insert with the same name is
                // rejected.
                cm.SetIdMember(cm.GetMemberMap(c => c.Name));
            });
            // BSON class maps are registered process-wide, one per type, so this map governs
            // StockDto wherever it is serialized, not only in this collection.
            BsonClassMapHelper.RegisterClassMapIfMissing(classMapConfig);
        }

        #endregion

        #region IStockRepository Implementation

        public Task<Stock[]> GetAll(CancellationToken cancellationToken)
        {
            return FindAllInternalAsync(cancellationToken);
        }

        public Task<CyroRex.Data.Querying.IQueryResult<Stock>> GetAll(StockQuery query, CancellationToken cancellationToken)
        {
            return this.FindInternalAsync(query, cancellationToken);
        }

        public Task<long> Count(CancellationToken cancellationToken)
        {
            return this.CountInternalAsync(cancellationToken);
        }

        public async Task<long> Count(StockQueryFilter filter, CancellationToken cancellationToken)
        {
            CyroRex.NData.CountOptions<Stock> countOptions = new CyroRex.NData.CountOptions<Stock>()
            {
                Filter = filter
            };
            // The filter is wrapped in CountOptions to use the options overload of
            // CountInternalAsync, and the numeric count is then taken from the returned
            // ICountResult.
            CyroRex.Data.Querying.ICountResult result = await this.CountInternalAsync(countOptions, cancellationToken);
            return result.Count;
        }

        public Task<Stock> GetByName(string name, CancellationToken cancellationToken)
        {
            return this.SingleOrDefaultInternalAsync(m => m.Name == name, cancellationToken);
        }

        public Task<bool> ExistsByName(string name, CancellationToken cancellationToken)
        {
            return this.AnyInternalAsync(m => m.Name == name, cancellationToken);
        }

        public Task<Stock> Create(Stock stock, CancellationToken cancellationToken)
        {
            return this.InsertInternalAsync(stock, cancellationToken);
        }

        public Task<Stock> UpdateOrCreate(Stock stock, CancellationToken cancellationToken)
        {
            return SaveInternalAsync(stock, cancellationToken);
        }

        public Task<Stock> DeleteByName(string name, CancellationToken cancellationToken)
        {
            // Name is the mapped id member, so the id-based delete removes the stock with this
            // name.
            return DeleteByIdInternalAsync(name, cancellationToken);
        }

        #endregion
    }
}
