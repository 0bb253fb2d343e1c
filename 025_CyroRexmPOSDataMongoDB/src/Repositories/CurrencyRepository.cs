/*
 * Stores currencies in MongoDB keyed by their label, with lookups for a single currency by label
 * or for the domestic one. Initialize makes Label the document id, and the public methods forward
 * to QueryableMongoRepositoryBase helpers, including a bulk save for an array of currencies.
 */
namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    using CyroRex.Data;
    using CyroRex.Data.MongoDB;
    using CyroRex.Data.MongoDB.Helpers;
    using CyroRex.Data.Querying;
    using CyroRex.mPOS.Core.DTOs;
    using CyroRex.mPOS.Core.Interfaces.Repositories;
    using CyroRex.mPOS.Core.Models;
    using CyroRex.mPOS.Core.Models.Queries;
    using CyroRex.NData;
    using global::MongoDB.Bson.Serialization;
    using global::MongoDB.Driver;
    using System.Threading;
    using System.Threading.Tasks;

    public sealed class CurrencyRepository
        : QueryableMongoRepositoryBase<Currency, CurrencyDto>, ICurrencyRepository
    {
        public CurrencyRepository(string connectionString, string collectionName, IQueryableTypePairMappingProvider<Currency, CurrencyDto> mappingProvider)
            : base(connectionString, collectionName, mappingProvider)
        {
        }

        protected override void Initialize()
        {
            BsonClassMapHelper.RegisterClassMapIfMissing<CurrencyDto>(cm =>
            {
                cm.AutoMap();
                // Label is stored as _id, so labels are unique, and DeleteByLabel can pass a label
                // to the id-based delete.
                cm.SetIdMember(cm.GetMemberMap(c => c.Label));
            });

            return;
        }

        public Task<Currency[]> GetAll(CancellationToken cancellationToken)
            => this.FindAllInternalAsync(cancellationToken);

        public Task<IQueryResult<Currency>> GetAll(CurrencyQuery query, CancellationToken cancellationToken)
            => this.FindInternalAsync(query, cancellationToken);

        public Task<long> Count(CancellationToken cancellationToken)
            => this.CountInternalAsync(cancellationToken);

        public async Task<long> Count(CurrencyQueryFilter filter, CancellationToken cancellationToken)
        {
            // The filter is wrapped in NData count options, and only the count from the result
            // wrapper is returned.
            var result = await this.CountInternalAsync(new CyroRex.NData.CountOptions<Currency> { Filter = filter }, cancellationToken);
            return result.Count;
        }

        public Task<Currency> GetByLabel(string label, CancellationToken cancellationToken)
            => this.SingleOrDefaultInternalAsync(m => m.Label == label, cancellationToken);

        public Task<Currency> GetDomestic(CancellationToken cancellationToken)
            => this.SingleOrDefaultInternalAsync(m => m.IsDomestic, cancellationToken);

        public Task<bool> ExistsByLabel(string label, CancellationToken cancellationToken)
            => this.AnyInternalAsync(m => m.Label == label, cancellationToken);

        public Task<Currency> Create(Currency currency, CancellationToken cancellationToken)
            => this.InsertInternalAsync(currency, cancellationToken);
        
        public Task<Currency> UpdateOrCreate(Currency currency, CancellationToken cancellationToken)
            => this.SaveInternalAsync(currency, cancellationToken);

        public Task<Currency[]> UpdateOrCreate(Currency[] currencies, CancellationToken cancellationToken)
            => this.SaveInternalAsync(currencies, cancellationToken);

        public Task<Currency> DeleteByLabel(string label, CancellationToken cancellationToken)
            => this.DeleteByIdInternalAsync(label, cancellationToken);
    }
}
