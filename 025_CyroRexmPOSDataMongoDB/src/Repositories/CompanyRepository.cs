/*
 * Stores companies in MongoDB with a generated string id and a unique index on CRN, and adds a
 * free-text search for NData queries. Initialize registers the DTO class map, Configure extends
 * the base collection setup with the CRN index, and the public methods forward to
 * QueryableMongoRepositoryBase helpers. Translate supplies the MongoDB filter for the
 * Company.Search operation, matching the search text against name, CRN, VAT id and tax id, and
 * reports false for any other operation.
 */
namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    using global::MongoDB.Bson;
    using CyroRex.Data;
    using CyroRex.Data.MongoDB;
    using CyroRex.Data.MongoDB.Helpers;
    using CyroRex.Data.MongoDB.NData;
    using CyroRex.Data.Querying;
    using CyroRex.mPOS.Core.DTOs;
    using CyroRex.mPOS.Core.Interfaces.Repositories;
    using CyroRex.mPOS.Core.Models;
    using CyroRex.mPOS.Core.Models.Queries;
    using CyroRex.mPOS.Data.MongoDB.Helpers;
    using CyroRex.NData;
    using global::MongoDB.Bson.Serialization;
    using global::MongoDB.Driver;
    using global::MongoDB.Bson.Serialization.IdGenerators;
    using System.Threading;
    using System.Threading.Tasks;
    using CyroRex.Common.Extensions;

    public sealed class CompanyRepository
        : QueryableMongoRepositoryBase<Company, CompanyDto>, ICompanyRepository
    {
        public CompanyRepository(string connectionString, string collectionName, IQueryableTypePairMappingProvider<Company, CompanyDto> mappingProvider)
            : base(connectionString, collectionName, mappingProvider)
        {
        }

        protected override void Initialize()
        {
            BsonClassMapHelper.RegisterClassMapIfMissing<CompanyDto>(cm =>
            {
                cm.AutoMap();
                // StringObjectIdGenerator fills an empty string Id with a new ObjectId rendered as
                // a string, so callers can insert a company without choosing an id.
                cm.IdMemberMap.SetIdGenerator(StringObjectIdGenerator.Instance);
            });
        }

        protected override void Configure(IMongoCollection<CompanyDto> collection)
        {
            // The base setup runs first, so the CRN index is added on top of whatever the base
            // configures for the collection.
            base.Configure(collection);

            var indexKeys = new IndexKeysDefinitionBuilder<CompanyDto>().Ascending(m => m.CRN);
            // Unique with Sparse set to false indexes a document that has no CRN as null, so at
            // most one company can be stored without a CRN, and a second such insert fails with a
            // duplicate key error.
            var indexOptions = new CreateIndexOptions { Unique = true, Sparse = false };

            // Calling CreateOne for an index with the same keys and options that already exists
            // succeeds without change, but different options on the same keys make MongoDB reject
            // the call.
            collection.Indexes.CreateOne(indexKeys, indexOptions);
        }

        public Task<Company[]> GetAll(CancellationToken cancellationToken)
            => this.FindAllInternalAsync(cancellationToken);

        public Task<IQueryResult<Company>> GetAll(CompanyQuery query, CancellationToken cancellationToken)
            => this.FindInternalAsync(query, cancellationToken);

        public Task<long> Count(CancellationToken cancellationToken)
            => this.CountInternalAsync(cancellationToken);

        public async Task<long> Count(CompanyQueryFilter filter, CancellationToken cancellationToken)
        {
            var result = await this.CountInternalAsync(new CyroRex.NData.CountOptions<Company> { Filter = filter }, cancellationToken);
            return result.Count;
        }

        public Task<Company> Get(string id, CancellationToken cancellationToken)
            => this.FindByIdInternalAsync(id, cancellationToken);

        public Task<bool> Exists(string id, CancellationToken cancellationToken)
            => this.AnyInternalAsync(m => m.Id == id, cancellationToken);

        /// <summary>
        /// No unique index covers Name, so this check only reports a duplicate name and does not
        /// prevent one on its own.
        /// </summary>
        public Task<bool> ExistsByName(string name, CancellationToken cancellationToken)
            => this.AnyInternalAsync(m => m.Name == name, cancellationToken);

        public Task<Company> Create(Company company, CancellationToken cancellationToken)
            => this.InsertInternalAsync(company, cancellationToken);

        public Task<Company> UpdateOrCreate(Company company, CancellationToken cancellationToken)
            => this.SaveInternalAsync(company, cancellationToken);

        public Task<Company> Delete(string id, CancellationToken cancellationToken)
            => this.DeleteByIdInternalAsync(id, cancellationToken);

        protected override bool Translate(NDataOperationTranslationContext context, out FilterDefinition<CompanyDto> result)
        {
            {
                var builder = Builders<CompanyDto>.Filter;

                // Operations are recognised by name, and the cast below assumes that this name
                // always comes with a CompanySearchFilterOperation.
                if (context.Operation.OperationName == "Company.Search")
                {
                    var search = ((CompanySearchFilterOperation)context.Operation).Search;
                    if (search.IsNotNullNorEmpty())
                    {
                        // One pattern is built from the search text with case and diacritics
                        // ignored and is reused for all four fields. The | operator joins the
                        // alternatives into a MongoDB $or, so a match on any single field is
                        // enough.
                        var regex = BsonRegularExpressionFactory.Search(search, SearchOptions.IgnoreCase | SearchOptions.IgnoreDiacritics);
                        result = builder.Regex(x => x.Name, regex)
                                    | builder.Regex(x => x.CRN, regex)
                                    | builder.Regex(x => x.VatId, regex)
                                    | builder.Regex(x => x.TaxId, regex);
                    }
                    else
                    {
                        // A null or empty search becomes the empty filter, which matches every
                        // company instead of none.
                        result = builder.Empty;
                    }

                    return true;
                }
            }

            // Returning false with a null filter tells the caller that no filter was produced here
            // for this operation.
            result = null;
            return false;
        }
    }
}
