/*
 * Stores stock transfers in a MongoDB collection by mapping between the StockTransfer model and
 * StockTransferDto through the base repository, which does the querying and persistence.
 * Initialize registers the BSON class maps for the DTO and its items. Translate turns the custom
 * filter operations found in a StockTransferQuery into MongoDB filter definitions. Before any
 * insert or save, ReindexStockTransfer gives item ids to items that lack one, so each write
 * carries numbered items.
 */
namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    using global::MongoDB.Bson.Serialization;
    using global::MongoDB.Bson.Serialization.IdGenerators;
    using global::MongoDB.Driver;
    using CyroRex.Collections.Extensions;
    using CyroRex.Data.MongoDB;
    using CyroRex.Data.MongoDB.Helpers;
    using CyroRex.Data.MongoDB.NData;
    using CyroRex.Data.Querying;
    using CyroRex.mPOS.Core.DTOs;
    using CyroRex.mPOS.Core.Interfaces.Repositories;
    using CyroRex.mPOS.Core.Models;
    using CyroRex.mPOS.Core.Models.Queries;
    using CyroRex.mPOS.Data.MongoDB.Helpers;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading;
    using System.Threading.Tasks;

    public sealed class StockTransferRepository : QueryableMongoRepositoryBase<StockTransfer, StockTransferDto>, IStockTransferRepository
    {
        public StockTransferRepository(
            string connectionString,
            string collectionName,
            IQueryableTypePairMappingProvider<StockTransfer, StockTransferDto> mappingProvider)
            : base(connectionString, collectionName, mappingProvider)
        {
        }

        protected override void Initialize()
        {
            // A map is registered only when none exists for the type yet, so repeated
            // initialization does not add it twice. StringObjectIdGenerator fills an empty string
            // Id with a new ObjectId string when the document is inserted.
            BsonClassMapHelper.RegisterClassMapIfMissing<StockTransferDto>(cm =>
            {
                cm.AutoMap();
                cm.IdMemberMap.SetIdGenerator(StringObjectIdGenerator.Instance);
            });

            // No AutoMap here, so only these four properties of an item are serialized, and any
            // other property of StockTransferItemDto is not stored.
            BsonClassMapHelper.RegisterClassMapIfMissing<StockTransferItemDto>(cm =>
            {
                cm.MapProperty(m => m.Id);
                cm.MapProperty(m => m.SourcePlu);
                cm.MapProperty(m => m.DestinationPlu);
                cm.MapProperty(m => m.Note);
            });
        }

        public Task<StockTransfer[]> GetAll(CancellationToken cancellationToken)
        {
            return base.FindAllInternalAsync(cancellationToken);
        }

        /// <summary>
        /// Returns true with a filter for the three operations it knows, and false with a null
        /// result for any other operation type.
        /// </summary>
        protected override bool Translate(
            NDataOperationTranslationContext context, out FilterDefinition<StockTransferDto> result)
        {
            var filterBuilder = Builders<StockTransferDto>.Filter;
            switch (context.Operation)
            {
                case StockTransferItemSourceOrDestinationPluStockNameFilterOperation op:
                    var stockName = op.StockName;
                    // Each ElemMatch is tested on its own, so a transfer matches when one item has
                    // the stock name as its source and a different item has it as its destination.
                    result =
                        filterBuilder.ElemMatch(x => x.Items, x => x.SourcePlu.StockName == stockName) |
                        filterBuilder.ElemMatch(x => x.Items, x => x.DestinationPlu.StockName == stockName);
                    return true;
                case StockTransferItemSourceOrDestinationPluCodeFilterOperation op:
                    var code = op.Code;
                    result =
                        filterBuilder.ElemMatch(x => x.Items, x => x.SourcePlu.Code == code) |
                        filterBuilder.ElemMatch(x => x.Items, x => x.DestinationPlu.Code == code);
                    return true;
                case StockTransferSearchFilterOperation op:
                    var search = op.Search;
                    // An empty or null search gives the Empty filter, which matches every transfer
                    // instead of none.
                    if (search.IsNotNullOrEmpty())
                    {
                        var searchRegex = BsonRegularExpressionFactory.Search(search,
                            SearchOptions.IgnoreCase | SearchOptions.IgnoreDiacritics);
                        // The same case- and diacritic-insensitive pattern is tried on three
                        // fields, and a match on any one of them is enough.
                        result =
                            filterBuilder.Regex(x => x.Note, searchRegex) |
                            filterBuilder.Regex(x => x.DocumentNumber, searchRegex) |
                            filterBuilder.Regex(x => x.VariableSymbol, searchRegex);
                    }
                    else
                    {
                        result = filterBuilder.Empty;
                    }
                    return true;
            }
            result = null;
            return false;
        }

        /// <summary>
        /// Nothing needs loading for transfers, so this finishes at once and leaves the models as
        /// they are.
        /// </summary>
        protected override Task Include(
            IEnumerable<StockTransferDto> models, IncludeOptions includeOpts, CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        public Task<IQueryResult<StockTransfer>> GetAll(StockTransferQuery query, CancellationToken cancellationToken)
        {
            return base.FindInternalAsync(query, cancellationToken);
        }

        public Task<long> Count(CancellationToken cancellationToken)
        {
            return base.CountInternalAsync(cancellationToken);
        }

        public async Task<long> Count(StockTransferQueryFilter filter, CancellationToken cancellationToken)
        {
            // The query filter is wrapped in count options, and only the number is taken from the
            // result the base returns.
            var opts = new CyroRex.NData.CountOptions<StockTransfer> {Filter = filter};
            var result = await base.CountInternalAsync(opts, cancellationToken);
            return result.Count;
        }

        public Task<StockTransfer> Get(string id, CancellationToken cancellationToken)
        {
            return base.FindByIdInternalAsync(id, cancellationToken);
        }

        public Task<bool> Exists(string id, CancellationToken cancellationToken)
        {
            // Checks only for a matching id and does not load the document.
            return base.AnyInternalAsync(m => m.Id == id, cancellationToken);
        }

        public Task<StockTransfer> Create(StockTransfer stockTransfer, CancellationToken cancellationToken)
        {
            // Items are numbered before the insert so that the new items reach the database with
            // ids.
            ReindexStockTransfer(ref stockTransfer);
            return base.InsertInternalAsync(stockTransfer, cancellationToken);
        }

        public Task<StockTransfer> UpdateOrCreate(StockTransfer stockTransfer, CancellationToken cancellationToken)
        {
            ReindexStockTransfer(ref stockTransfer);
            return base.SaveInternalAsync(stockTransfer, cancellationToken);
        }

        public Task<StockTransfer[]> UpdateOrCreate(StockTransfer[] stockTransfers, CancellationToken cancellationToken)
        {
            // The items are reference objects, so they are renumbered in place inside the array
            // that is then saved.
            for (var i = 0; i < stockTransfers.Length; i++)
            {
                var stockTransfer = stockTransfers[i];
                ReindexStockTransfer(ref stockTransfer);
            }
            return base.SaveInternalAsync(stockTransfers, cancellationToken);
        }

        public Task<StockTransfer> Delete(string id, CancellationToken cancellationToken)
        {
            return base.DeleteByIdInternalAsync(id, cancellationToken);
        }

        /// <summary>
        /// Gives each item whose Id is null or 0 the next number after the highest existing id, in
        /// the order the items appear. Example: ids 3, null, 0, 5 give a highest value of 5, so the
        /// null item becomes 6 and the 0 item becomes 7. When every id is null, Max returns null,
        /// GetValueOrDefault turns that into 0, and the items are numbered 1, 2 and so on.
        /// </summary>
        private void ReindexStockTransfer(ref StockTransfer stockTransfer)
        {
            var toReindex = stockTransfer.Items.Where(i => !i.Id.HasValue || i.Id == 0).ToList();
            if (toReindex.Count > 0)
            {
                var lastId = stockTransfer.Items.Where(i => i.Id.HasValue).Max(i => i.Id).GetValueOrDefault();
                for (var i = 0; i < toReindex.Count; i++)
                {
                    toReindex[i].Id = ++lastId;
                }
            }
        }
    }
}
