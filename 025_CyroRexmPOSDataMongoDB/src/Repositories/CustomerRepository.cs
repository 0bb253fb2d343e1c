/*
 * Stores customers in MongoDB keyed by card id and turns two NData filter operations into MongoDB
 * filters. Initialize makes CardId the document id, and the public methods forward to
 * QueryableMongoRepositoryBase helpers. Translate matches the operation by type: a search
 * operation becomes a case-insensitive regex over name, CRN, VAT id and tax id, and an expiry
 * operation compares ExpirationDate with the current time. Any other operation returns false with
 * a null filter.
 */
namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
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
    using global::MongoDB.Bson;
    using global::MongoDB.Bson.Serialization;
    using global::MongoDB.Driver;
    using System.Threading;
    using System.Threading.Tasks;
    using System;
    using CyroRex.Common.Extensions;

    public sealed class CustomerRepository
        : QueryableMongoRepositoryBase<Customer, CustomerDto>, ICustomerRepository
    {
        public CustomerRepository(string connectionString, string collectionName, IQueryableTypePairMappingProvider<Customer, CustomerDto> mappingProvider)
            : base(connectionString, collectionName, mappingProvider)
        {
        }

        protected override void Initialize()
        {
            BsonClassMapHelper.RegisterClassMapIfMissing<CustomerDto>(cm =>
            {
                cm.AutoMap();
                // CardId becomes _id, so each card id belongs to at most one customer and cannot
                // be changed on an existing document.
                cm.SetIdMember(cm.GetMemberMap(c => c.CardId));
            });
        }

        public Task<Customer[]> GetAll(CancellationToken cancellationToken)
            => this.FindAllInternalAsync(cancellationToken);

        public Task<IQueryResult<Customer>> GetAll(CustomerQuery query, CancellationToken cancellationToken)
            => this.FindInternalAsync(query, cancellationToken);

        public Task<long> Count(CancellationToken cancellationToken)
            => this.CountInternalAsync(cancellationToken);

        public async Task<long> Count(CustomerQueryFilter filter, CancellationToken cancellationToken)
        {
            var result = await this.CountInternalAsync(new CyroRex.NData.CountOptions<Customer> { Filter = filter }, cancellationToken);
            return result.Count;
        }

        public Task<Customer> GetByCardId(string cardId, CancellationToken cancellationToken)
            => this.SingleOrDefaultInternalAsync(m => m.CardId == cardId, cancellationToken);

        public Task<bool> ExistsByCardId(string cardId, CancellationToken cancellationToken)
            => this.AnyInternalAsync(m => m.CardId == cardId, cancellationToken);

        public Task<Customer> Create(Customer customer, CancellationToken cancellationToken)
            => this.InsertInternalAsync(customer, cancellationToken);

        public Task<Customer> UpdateOrCreate(Customer customer, CancellationToken cancellationToken)
            => this.SaveInternalAsync(customer, cancellationToken);

        public Task<Customer> DeleteByCardId(string cardId, CancellationToken cancellationToken)
            => this.DeleteByIdInternalAsync(cardId, cancellationToken);

        protected override bool Translate(NDataOperationTranslationContext context, out FilterDefinition<CustomerDto> result)
        {
            var builder = Builders<CustomerDto>.Filter;

            if (context.Operation is CustomerSearchFilterOperation customerSearchOp)
            {
                var search = customerSearchOp.Search;
                if (search.IsNotNullNorEmpty())
                {
                    // Only IgnoreCase is passed to the pattern factory here, whereas the company
                    // search also passes IgnoreDiacritics.
                    var regex = BsonRegularExpressionFactory.Search(search, SearchOptions.IgnoreCase);
                    result = builder.Regex(x => x.Name, regex)
                                | builder.Regex(x => x.CRN, regex)
                                | builder.Regex(x => x.VatId, regex)
                                | builder.Regex(x => x.TaxId, regex);
                }
                else
                {
                    // A null or empty search becomes the empty filter, which matches every
                    // customer.
                    result = builder.Empty;
                }

                return true;
            }

            if (context.Operation is CustomerIsExpiredFilterOperation customerIsExpiredFilterOp)
            {
                // Expired means a date is set and it is at or before now. For example, with now at
                // 12:00, a date of 12:00 counts as expired, and a customer with no date is never
                // expired.
                if (customerIsExpiredFilterOp.IsExpired)
                {
                    // Ne against null also excludes documents that have no ExpirationDate field,
                    // so only customers with a stored date can match. DateTime.Now is read when
                    // the filter is built, not when the query runs.
                    result = builder.Ne(x => x.ExpirationDate, default(DateTime?))
                            & builder.Lte(x => x.ExpirationDate, DateTime.Now);
                }
                else
                {
                    // This is the complement of the expired branch: no date (null or missing
                    // field) or a date strictly after now. For the same moment, each customer
                    // falls into exactly one of the two groups.
                    result = builder.Eq(x => x.ExpirationDate, default(DateTime?))
                            | builder.Gt(x => x.ExpirationDate, DateTime.Now);
                }

                return true;
            }

            // Returning false with a null filter tells the caller that neither operation type was
            // handled here.
            result = null;
            return false;
        }
    }
}
