/*
 * Stores daily sales reports in a MongoDB collection through the shared queryable repository base,
 * which converts between the DailySalesReport model and its DTO using the injected mapping
 * provider. Initialize registers the DTO class map with string ObjectId generation, and Configure
 * adds a unique compound index on fiscal name, fiscal memory serial number and report number. Most
 * public members hand off directly to base helpers, while the lookups by fiscal name and by number
 * build driver filters themselves. A report counts as open while its FiscalInfo is null, and both
 * GetCurrentByFiscalName and the custom IsClosed filter translation rely on that rule.
 */
using MongoDB.Driver;

using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.Data.MongoDB;
using CyroRex.Data.MongoDB.NData;
using CyroRex.Data.MongoDB.Helpers;

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    /// <summary>
    /// Represents a daily sales reports repository implemented with MongoDB.
    /// </summary>
    public sealed class DailySalesReportRepository : QueryableMongoRepositoryBase<DailySalesReport, DailySalesReportDto>, IDailySalesReportRepository
    {
        public DailySalesReportRepository(string connectionString, string collectionName, IQueryableTypePairMappingProvider<DailySalesReport, DailySalesReportDto> mappingProvider)
            : base(connectionString, collectionName, mappingProvider)
        {
        }

        #region Initialization

        protected override void Initialize()
        {
            // Class maps are held process-wide by the driver, so registration goes through a
            // helper that skips a type which already has a map.
            BsonClassMapHelper.RegisterClassMapIfMissing<DailySalesReportDto>(cm =>
            {
                cm.AutoMap();

                // If the id is empty on insert, a new ObjectId is generated and stored as a
                // string, so callers can create reports without assigning an id.
                cm.IdMemberMap.SetIdGenerator(global::MongoDB.Bson.Serialization.IdGenerators.StringObjectIdGenerator.Instance);
            });
        }

        protected override void Configure(IMongoCollection<DailySalesReportDto> collection)
        {
            // The base configuration runs first so that its setup is kept before this collection's
            // own index is added.
            base.Configure(collection);

            // Index for speeding up the process of retrieving documents by a mPOS instance name.
            var fiscalNameIndices = Builders<DailySalesReportDto>.IndexKeys.Ascending(m => m.FiscalName);

            // Index for speeding up the process of retrieving documents by a fiscal memory serial number.
            var fiscalMemoryIndices = Builders<DailySalesReportDto>.IndexKeys.Ascending(m => m.FiscalMemorySerialNumber);

            // Index for speeding up the process of retrieving documents by a daily sales report number.
            var dsrNumberIndices = Builders<DailySalesReportDto>.IndexKeys.Descending(m => m.Number);

            // Unique index for speeding up the process of retrieving documents by a combination of mPOS instance name, daily sales report number and fiscal memory serial number.
            var combinedIndex = Builders<DailySalesReportDto>.IndexKeys.Combine(fiscalNameIndices, fiscalMemoryIndices, dsrNumberIndices);

            // Because the index is unique, a second report with the same fiscal name, serial
            // number and report number is rejected as a duplicate key; because it is not sparse,
            // documents missing any of these fields are indexed as null and can also collide.
            collection.Indexes.CreateOne(combinedIndex, new CreateIndexOptions()
            {
                Unique = true,
                Sparse = false
            });
        }

        #endregion

        #region IDailySalesReportRepository

        public Task<DailySalesReport[]> GetAll(CancellationToken cancellationToken)
        {
            return this.FindAllInternalAsync(cancellationToken);
        }

        public Task<IQueryResult<DailySalesReport>> GetAll(DailySalesReportQuery query, CancellationToken cancellationToken)
        {
            return this.FindInternalAsync(query, cancellationToken);
        }

        public Task<long> Count(CancellationToken cancellationToken)
        {
            return this.CountInternalAsync(cancellationToken);
        }

        /// <summary>
        /// The typed query filter is wrapped in count options for the base counter, and only the
        /// numeric count is returned from the result.
        /// </summary>
        public async Task<long> Count(DailySalesReportQueryFilter filter, CancellationToken cancellationToken)
        {
            var options = new CyroRex.NData.CountOptions<DailySalesReport>()
            {
                Filter = filter
            };

            var result = await this.CountInternalAsync(options, cancellationToken);

            return result.Count;
        }

        public Task<DailySalesReport> Get(string id, CancellationToken cancellationToken)
        {
            return this.FindByIdInternalAsync(id, cancellationToken);
        }

        public Task<bool> Exists(string id, CancellationToken cancellationToken)
        {
            return this.AnyInternalAsync(dsr => (dsr.Id == id), cancellationToken);
        }

        /// <summary>
        /// Loads every open report (FiscalInfo null) for the fiscal name, then sorts in memory by
        /// OpenDate descending and returns the newest one, or null if none match; for example, with
        /// two open reports, the one opened later wins.
        /// </summary>
        public async Task<DailySalesReport> GetCurrentByFiscalName(string fiscalName, CancellationToken cancellationToken)
        {
            // Cancellation is checked before any filter is built or the database is queried.
            cancellationToken.ThrowIfCancellationRequested();

            var filter = Builders<DailySalesReportDto>.Filter.Eq(dsr => dsr.FiscalInfo, null)
                            & Builders<DailySalesReportDto>.Filter.Eq(dsr => dsr.FiscalName, fiscalName);

            var entities = await this.FindInternalAsync(filter, cancellationToken);

            return entities
                        .OrderByDescending(dsr => dsr.OpenDate)
                        .FirstOrDefault();
        }

        /// <summary>
        /// These three fields are the ones in the unique index, so at most one document can match
        /// this filter.
        /// </summary>
        public Task<DailySalesReport> Get(string fiscalName, uint dailySalesReportNumber, string fiscalMemorySerialNumber, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var filter = Builders<DailySalesReportDto>.Filter.Eq(dsr => dsr.Number, dailySalesReportNumber)
                            & Builders<DailySalesReportDto>.Filter.Eq(dsr => dsr.FiscalName, fiscalName)
                            & Builders<DailySalesReportDto>.Filter.Eq(dsr => dsr.FiscalMemorySerialNumber, fiscalMemorySerialNumber);

            return this.FirstOrDefaultInternalAsync(filter, cancellationToken);
        }

        public Task<DailySalesReport> Create(DailySalesReport dailySalesReport, CancellationToken cancellationToken)
        {
            return this.InsertInternalAsync(dailySalesReport, cancellationToken);
        }

        /// <summary>
        /// Delegates to the base save helper, which the interface exposes as update-or-create
        /// rather than insert-only.
        /// </summary>
        public Task<DailySalesReport> UpdateOrCreate(DailySalesReport dailySalesReport, CancellationToken cancellationToken)
        {
            return this.SaveInternalAsync(dailySalesReport, cancellationToken);
        }

        public Task<DailySalesReport> Delete(string id, CancellationToken cancellationToken)
        {
            return this.DeleteByIdInternalAsync(id, cancellationToken);
        }

        #endregion

        /// <summary>
        /// Hook that turns NData filter operations into driver filters, handling
        /// "DailySalesReport.IsClosed" here and passing every other operation to the base
        /// translator.
        /// </summary>
        protected override bool Translate(NDataOperationTranslationContext context, out FilterDefinition<DailySalesReportDto> result)
        {
            var builder = Builders<DailySalesReportDto>.Filter;

            // The match uses an exact, case-sensitive operation name, so any other spelling falls
            // through to the base.
            if (context.Operation.OperationName == "DailySalesReport.IsClosed")
            {
                bool isClosed = ((DailySalesReportIsClosedFilterOperation)context.Operation).IsClosed;

                // In MongoDB, a not-equal-to-null test matches only documents whose FiscalInfo
                // exists and is non-null, which is what marks a closed report.
                var isClosedFilter = builder.Ne<DailySalesReportFiscalInfoDto>(x => x.FiscalInfo, null);

                // For IsClosed false, the negated filter matches reports whose FiscalInfo is null
                // or missing, that is, open reports.
                result = isClosed ? isClosedFilter : builder.Not(isClosedFilter);

                return true;
            }

            return base.Translate(context, out result);
        }
    }
}
