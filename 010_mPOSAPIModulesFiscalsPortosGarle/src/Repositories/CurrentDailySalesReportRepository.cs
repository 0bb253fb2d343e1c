/*
 * Keeps one current daily sales report in MongoDB per fiscal name and fiscal memory serial number
 * pair, converting between the DailySalesReport model and its stored DTO. Initialize registers the
 * BSON mapping for the DTO, and Configure adds a unique compound index on the two keys, so each
 * pair has at most one document. Reads, updates and deletes all match documents through
 * CreateFilter, which rejects null or empty keys. UpdateOrCreateAsync loads the document for the
 * pair or starts a new one, replaces its report and saves it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Driver;
using mPOS.API.Modules.Fiscals.PortosGarlelia.DTOs;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;
using CyroRex.Data.MongoDB;
using CyroRex.Data.MongoDB.Helpers;
using CyroRex.Data.MongoDB.Mapping;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Repositories
{
    internal sealed class CurrentDailySalesReportRepository : MongoRepositoryBase<CurrentDailySalesReportDto>, ICurrentDailySalesReportRepository
    {
        public CurrentDailySalesReportRepository(string connectionString, string collectionName) 
            : base(connectionString, collectionName, new DefaultTypePairMappingProvider<CurrentDailySalesReportDto>())
        {
        }
        
        protected override void Initialize()
        {
            // The MongoDB driver allows only one class map per type, so registration is skipped
            // when a map already exists.
            BsonClassMapHelper.RegisterClassMapIfMissing<CurrentDailySalesReportDto>(cm =>
            {
                cm.AutoMap();
                // With this generator, a null or empty string Id gets a new ObjectId string on
                // insert, so documents created in UpdateOrCreateAsync need no Id set by hand.
                cm.IdMemberMap.SetIdGenerator(StringObjectIdGenerator.Instance);
            });
        }

        protected override void Configure(IMongoCollection<CurrentDailySalesReportDto> collection)
        {
            base.Configure(collection);
            
            var indexKeys = Builders<CurrentDailySalesReportDto>.IndexKeys.Combine(
                new IndexKeysDefinitionBuilder<CurrentDailySalesReportDto>().Ascending(m => m.FiscalName),
                new IndexKeysDefinitionBuilder<CurrentDailySalesReportDto>().Descending(m => m.FiscalMemorySerialNumber));

            // Unique rejects a second document for the same pair; being non-sparse, the index also
            // covers documents missing either field, treating the missing value as null.
            var indexOptions = new CreateIndexOptions
            {
                Unique = true,
                Sparse = false
            };

            collection.Indexes.CreateOne(indexKeys, indexOptions);
        }

        protected override IMongoDatabase CreateDatabase(MongoClient client, string databaseName, MongoDatabaseSettings databaseSettings)
        {
            return base.CreateDatabase(client, databaseName, databaseSettings);
        }

        public async Task<DailySalesReport> GetAsync(string fiscalName, string fiscalMemorySerialNumber, CancellationToken cancellationToken)
        {
            var result = await GetAsyncInternal(fiscalName, fiscalMemorySerialNumber, cancellationToken).ConfigureAwait(false);

            // A pair with no stored document gives null rather than an exception.
            return result != null ? DailySalesReport.Create(result.DailySalesReport) : null;
        }
        
        private Task<CurrentDailySalesReportDto> GetAsyncInternal(string fiscalName, string fiscalMemorySerialNumber, CancellationToken cancellationToken)
        {
            var filter = CreateFilter(fiscalName, fiscalMemorySerialNumber);
            return SingleOrDefaultInternalAsync(filter, cancellationToken);
        }
        
        public async Task<DailySalesReport> UpdateOrCreateAsync(string fiscalName, DailySalesReport dsr, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(fiscalName))
                throw new ArgumentException("Invalid fiscal name.", nameof(fiscalName));

            if (dsr == null)
                throw new ArgumentNullException(nameof(dsr));

            // Reusing the stored document keeps its Id, so the save updates it instead of
            // inserting a second document that the unique index would refuse; an empty serial
            // number on the report throws here through CreateFilter.
            var cdsr = await GetAsyncInternal(fiscalName, dsr.FiscalMemorySerialNumber, cancellationToken).ConfigureAwait(false);

            if (cdsr == null)
            {
                cdsr = new CurrentDailySalesReportDto
                {
                    FiscalName = fiscalName,
                    FiscalMemorySerialNumber = dsr.FiscalMemorySerialNumber
                };
            }

            // The stored report is replaced whole; nothing from the previous report is merged in.
            cdsr.DailySalesReport = DailySalesReportDto.Create(dsr);
            var result = await SaveInternalAsync(cdsr, cancellationToken).ConfigureAwait(false);
            // The caller gets the model rebuilt from the DTO returned by the save.
            return DailySalesReport.Create(result.DailySalesReport);
        }

        public Task DeleteAsync(string fiscalName, string fiscalMemorySerialNumber, CancellationToken cancellationToken)
        {
            var filter = CreateFilter(fiscalName, fiscalMemorySerialNumber);
            // The same checked filter is used, so empty keys throw before the database is called.
            return base.DeleteInternalAsync(filter, cancellationToken);
        }
        
        /// <summary>
        /// With the unique index, this exact match on both keys finds at most one document, which
        /// suits the single-result read in GetAsyncInternal.
        /// </summary>
        private FilterDefinition<CurrentDailySalesReportDto> CreateFilter(string fiscalName, string fiscalMemorySerialNumber)
        {
            if (string.IsNullOrEmpty(fiscalName))
                throw new ArgumentException("Invalid fiscal name.", nameof(fiscalName));

            if (string.IsNullOrEmpty(fiscalMemorySerialNumber))
                throw new ArgumentException("Invalid fiscal memory serial number.", nameof(fiscalMemorySerialNumber));

            return Builders<CurrentDailySalesReportDto>.Filter.Eq(x => x.FiscalName, fiscalName) 
                   & Builders<CurrentDailySalesReportDto>.Filter.Eq(x => x.FiscalMemorySerialNumber, fiscalMemorySerialNumber);
        }
    }
}
