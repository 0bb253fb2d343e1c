/*
 * Persists PLU records in MongoDB and serves them through IPluRepository, building on
 * QueryableMongoRepositoryBase for finding, counting, saving and deleting. Initialize sets up BSON
 * mapping for PluDto and its receipt-item and purchase-type DTOs. Configure adds a unique index on
 * stock name plus code, which is the pair that Get(PluId) looks up. Translate turns two
 * PLU-specific filter operations into MongoDB filters. Include and IncludeRefs fill each receipt
 * item's Plu on read by loading the referenced document through the private DTO-level Get, because
 * only the PluId is stored.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Driver;
using CyroRex.Common.Extensions;
using CyroRex.Data.MongoDB;
using CyroRex.Data.MongoDB.Extensions;
using CyroRex.Data.MongoDB.Helpers;
using CyroRex.Data.MongoDB.NData;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Data.MongoDB.Helpers;

namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    public sealed class PluRepository : QueryableMongoRepositoryBase<Plu, PluDto>,
                                       IPluRepository
    {
        #region Constructors

        public PluRepository(string connectionString,
                              string collectionName,
                              IQueryableTypePairMappingProvider<Plu, PluDto> mappingProvider)
          : base(connectionString,
              collectionName,
              mappingProvider)
        {
        }

        #endregion
        
        #region Overrides

        /// <summary>
        /// PLU ids are strings. StringObjectIdGenerator fills an empty id with a new ObjectId in
        /// string form when a document is inserted.
        /// </summary>
        protected override void Initialize()
        {
            BsonClassMapHelper.RegisterClassMapIfMissing<PluDto>(cm =>
              {
                  cm.AutoMap();
                  cm.IdMemberMap.SetIdGenerator(StringObjectIdGenerator.Instance);
              });

            // PluReceiptItemDto
            BsonClassMapHelper.RegisterClassMapIfMissing<PluReceiptItemDto>(cm =>
              {
                  cm.AutoMap();
                  // Only PluId is stored for a receipt item. Plu is left out of the document and
                  // is set later by IncludeRefs.
                  cm.UnmapMember(m => m.Plu);
              });

            // PluPurchaseTypeDto
            BsonClassMapHelper.RegisterClassMapIfMissing<PluPurchaseTypeDto>(cm =>
              {
                  cm.AutoMap();
              });
        }

        /// <summary>
        /// After the base configuration, this ensures one index over StockName ascending and Code
        /// descending. Unique makes the pair a key, so a second PLU with the same stock name and
        /// code is rejected on write. With Sparse false, documents lacking either field are still
        /// indexed under null and take part in that uniqueness.
        /// </summary>
        protected override void Configure(IMongoCollection<PluDto> collection)
        {
            base.Configure(collection);
            // StockName + Code
            var indexDefinition = Builders<PluDto>.IndexKeys.Combine(
                                                                      Builders<PluDto>.IndexKeys.Ascending(m => m.StockName),
                                                                      Builders<PluDto>.IndexKeys.Descending(m => m.Code));
            var createIndexOptions = new CreateIndexOptions
            {
                Unique = true,
                Sparse = false
            };
            collection.Indexes.CreateOne(indexDefinition, createIndexOptions);
        }

        /// <summary>
        /// Resolves includes one PLU and one option at a time, awaiting each before starting the
        /// next, and checks for cancellation before every step. Any option other than Receipt.Plu
        /// makes IncludeRefs throw NotSupportedException.
        /// </summary>
        protected override async Task Include(IEnumerable<PluDto> models,
                                               IncludeOptions includeOpts,
                                               CancellationToken cancellationToken)
        {
            foreach (var plu in models)
            {
                cancellationToken.ThrowIfCancellationRequested();

                foreach (var opt in includeOpts)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    await IncludeRefs(plu,
                                       opt,
                                       cancellationToken);
                }
            }
        }

        /// <summary>
        /// Returns true with a filter for the two PLU operations below. For any other operation it
        /// returns false with a null result.
        /// </summary>
        protected override bool Translate(NDataOperationTranslationContext context, out FilterDefinition<PluDto> result)
        {
            FilterDefinitionBuilder<PluDto> builder = Builders<PluDto>.Filter;

            if (context.Operation is PluSearchFilterOperation searchOperation)
            {
                string search = searchOperation.Search;
                if (search.IsNotNullNorEmpty())
                {
                    // Digits-only input is treated as a code. For example, "00123" parses to 123
                    // and gives Code == 123 OR Codes containing "00123", so the leading zeros
                    // still matter for the Codes match.
                    if (search?.All(char.IsDigit) == true)
                    {
                        if (int.TryParse(search, out int value))
                        {
                            result = builder.Eq(x => x.Code,
                                     value) | builder.AnyEq(x => x.Codes,
                                              search);
                        }
                        else
                        {
                            // Reached when the digits do not fit an int, such as "99999999999", or
                            // are non-ASCII digits that char.IsDigit accepts but int.TryParse
                            // rejects. In that case only the Codes array is searched, using the
                            // raw text.
                            result = builder.AnyEq(x => x.Codes,
                                     search);
                        }

                    }

                    else
                    {
                        // Any other text becomes a regex built by
                        // BsonRegularExpressionFactory.Search with case and diacritics ignored. It
                        // is matched against Name or against any element of Codes.
                        const SearchOptions opts = SearchOptions.IgnoreCase |
                                                   SearchOptions.IgnoreDiacritics;
                        BsonRegularExpression regex = BsonRegularExpressionFactory.Search(search, opts);
                        result = builder.Regex(x => x.Name,
                                         regex) | builder.Regex(x => x.Codes, regex);
                    }
                }
                else
                {
                    // A null or empty search gives builder.Empty, which matches every PLU.
                    result = builder.Empty;
                }

                return true;
            }

            if (context.Operation is PluIsStockQuantitySufficientFilterOperation isStockQuantitySufficientOperation)
            {
                bool isStockQuantitySufficient = isStockQuantitySufficientOperation.IsStockQuantitySufficient;
                // In both branches, both quantity fields must exist and differ from the default
                // QuantityDto. A PLU missing either quantity therefore matches neither true nor
                // false.
                FilterDefinition<PluDto> hasStockQuantity = builder.Exists(x => x.StockQuantity) & builder.Ne(x => x.StockQuantity,
                                                                                              default(QuantityDto));
                FilterDefinition<PluDto> hasMinStockQuantity = builder.Exists(x => x.MinStockQuantity) & builder.Ne(x => x.MinStockQuantity,
                                                                                                  default(QuantityDto));
                // $where evaluates JavaScript against each document, which lets the filter compare
                // two fields of the same document. Number() coerces both Amount values before the
                // >= test; for example, a stock of 5 against a minimum of 3 counts as sufficient.
                FilterDefinition<PluDto> isStockQuantityAtLeastMinimum = new JsonFilterDefinition<PluDto>("{\"$where\" : " +
                                                                                  "\"Number(this.StockQuantity.Amount)>=" +
                                                                                  "Number(this.MinStockQuantity.Amount)\"}"); // NOTE: http://stackoverflow.com/questions/28892868/query-between-two-fields-in-the-same-document/28892971#28892971
                // With false, the negated comparison selects PLUs below their minimum: 2 against a
                // minimum of 3 matches, but 3 against 3 does not.
                result = isStockQuantitySufficient ? hasStockQuantity & hasMinStockQuantity & isStockQuantityAtLeastMinimum : hasStockQuantity & hasMinStockQuantity & !isStockQuantityAtLeastMinimum;
                return true;
            }

            result = null;
            return false;
        }

        #endregion

        #region IPluRepository

        public Task<Plu[]> GetAll(CancellationToken cancellationToken)
        {
            return FindAllInternalAsync(cancellationToken);
        }

        public Task<IQueryResult<Plu>> GetAll(PluQuery query, CancellationToken cancellationToken)
        {
            return FindInternalAsync(query, cancellationToken);
        }

        public Task<long> Count(CancellationToken cancellationToken)
        {
            return CountInternalAsync(cancellationToken);
        }

        public async Task<long> Count(PluQueryFilter filter, CancellationToken cancellationToken)
        {
            CyroRex.NData.CountOptions<Plu> countOpts = new CyroRex.NData.CountOptions<Plu>
            {
                Filter = filter
            };
            ICountResult result = await CountInternalAsync(countOpts,
                                                            cancellationToken);
            return result.Count;
        }

        /// <summary>
        /// Matches on the StockName and Code pair covered by the unique index, so at most one
        /// document fits.
        /// </summary>
        public Task<Plu> Get(PluId pluId, CancellationToken cancellationToken)
        {
            return SingleOrDefaultInternalAsync(m => m.Code == pluId.Code &&
                                                    m.StockName == pluId.StockName,
                                                    cancellationToken);
        }

        /// <summary>
        /// Queries the collection directly and returns the stored PluDto without mapping it to Plu,
        /// so IncludeRefs keeps working on the DTO graph. The driver's SingleOrDefaultAsync returns
        /// null when nothing matches.
        /// </summary>
        private async Task<PluDto> Get(PluIdDto pluId, CancellationToken cancellationToken)
        {
            return await Collection.Find(m => m.Code == pluId.Code &&
                                              m.StockName == pluId.StockName).SingleOrDefaultAsync(cancellationToken);
        }

        /// <summary>
        /// Looks up by the string document id, not by the StockName and Code pair.
        /// </summary>
        public Task<Plu> Get(string id, CancellationToken cancellationToken)
        {
            return FindByIdInternalAsync(id, cancellationToken);
        }

        public Task<bool> Exists(string id, CancellationToken cancellationToken)
        {
            return AnyInternalAsync(plu => plu.Id == id, cancellationToken);
        }

        public Task<Plu> UpdateOrCreate(Plu plu, CancellationToken cancellationToken)
        {
            return SaveInternalAsync(plu, cancellationToken);
        }

        public Task<Plu[]> UpdateOrCreate(Plu[] plus, CancellationToken cancellationToken)
        {
            return SaveInternalAsync(plus, cancellationToken);
        }

        public Task<Plu> Create(Plu plu, CancellationToken cancellationToken)
        {
            return InsertInternalAsync(plu, cancellationToken);
        }

        public Task<Plu> Delete(string id, CancellationToken cancellationToken)
        {
            return DeleteByIdInternalAsync(id, cancellationToken);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only "Receipt.Plu" is supported. Any other member name throws NotSupportedException,
        /// even when the PLU has no receipt.
        /// </summary>
        private async Task IncludeRefs(PluDto plu,
                                        IIncludeOption includeOpt,
                                        CancellationToken cancellationToken)
        {
            if (plu == null)
            {
                throw new ArgumentNullException(nameof(plu));
            }

            // Receipt.Plu
            if (includeOpt.MemberName == nameof(PluDto.Receipt) + '.' + nameof(PluReceiptItemDto.Plu))
            {
                if (plu.Receipt != null)
                {
                    foreach (PluReceiptItemDto pluReceiptItem in plu.Receipt)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        PluIdDto referencedPluId = pluReceiptItem.PluId;
                        // Each receipt item costs one query. A referenced PLU that is not found
                        // leaves that item's Plu unset instead of failing.
                        PluDto referencedPlu = await Get(referencedPluId,
                                                          cancellationToken);
                        if (referencedPlu != null)
                        {
                            // The referenced PLU's own receipt is resolved before it is attached,
                            // so nested receipts are filled at every depth. For example, if X's
                            // receipt holds Y and Y's receipt holds Z, Z is loaded into Y's item
                            // first, then Y into X's.
                            await IncludeRefs(referencedPlu,
                                               includeOpt,
                                               cancellationToken);
                            pluReceiptItem.Plu = referencedPlu;
                        }
                    }
                }
            }
            else
            {
                throw new NotSupportedException($"Include for member '{includeOpt.MemberName}' is not supported.");
            }
        }

        #endregion
    }
}
