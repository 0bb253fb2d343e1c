/*
 * Stores payment types in a MongoDB collection keyed by their byte number and exposes listing,
 * querying, counting, lookup, insert, upsert and delete through IPaymentTypeRepository. Each
 * public method hands its work to a QueryableMongoRepositoryBase helper. Predicates and filters
 * are written against the PaymentType model, and the mapping provider given to the constructor
 * links that model to PaymentTypeDto. Initialize sets up the DTO's BSON mapping so that Number is
 * the stored document id. That is why the number-based lookups and DeleteByNumber all meet on the
 * same key.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using MongoDB.Bson.Serialization;
using CyroRex.Data.MongoDB;
using CyroRex.Data.MongoDB.Helpers;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;

namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    public sealed class PaymentTypeRepository : QueryableMongoRepositoryBase<PaymentType, PaymentTypeDto>,
                                                IPaymentTypeRepository
    {
        #region Constructors

        public PaymentTypeRepository(string connectionString,
                                  string collectionName,
                                  IQueryableTypePairMappingProvider<PaymentType, PaymentTypeDto> mappingProvider)
          : base(connectionString,
              collectionName,
              mappingProvider)
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// AutoMap maps every DTO member by convention, then SetIdMember replaces the conventional
        /// id with Number. Each payment type's byte number therefore becomes the document _id, so
        /// two stored payment types cannot share a number.
        /// </summary>
        protected override void Initialize()
        {
            BsonClassMapHelper.RegisterClassMapIfMissing<PaymentTypeDto>(cm =>
              {
                  cm.AutoMap();
                  cm.SetIdMember(cm.GetMemberMap(c => c.Number));
              });
        }

        #endregion

        #region IPaymentTypeRepository

        public Task<PaymentType[]> GetAll(CancellationToken cancellationToken)
        {
            return FindAllInternalAsync(cancellationToken);
        }

        public Task<IQueryResult<PaymentType>> GetAll(PaymentTypeQuery query, CancellationToken cancellationToken)
        {
            return FindInternalAsync(query, cancellationToken);
        }

        public Task<long> Count(CancellationToken cancellationToken)
        {
            return CountInternalAsync(cancellationToken);
        }

        /// <summary>
        /// Wraps the filter in CountOptions for the base count call and returns only the Count
        /// taken from the result object.
        /// </summary>
        public async Task<long> Count(PaymentTypeQueryFilter filter, CancellationToken cancellationToken)
        {
            CyroRex.NData.CountOptions<PaymentType> countOpts = new CyroRex.NData.CountOptions<PaymentType>
            {
                Filter = filter
            };
            ICountResult result = await CountInternalAsync(countOpts,
                                                            cancellationToken);
            return result.Count;
        }

        public Task<PaymentType> GetByNumber(byte number, CancellationToken cancellationToken)
        {
            return SingleOrDefaultInternalAsync(m => m.Number.Equals(number), cancellationToken);
        }

        public Task<bool> ExistsByNumber(byte number, CancellationToken cancellationToken)
        {
            return AnyInternalAsync(m => m.Number.Equals(number),
                                     cancellationToken);
        }

        /// <summary>
        /// The default is the payment type whose number equals the byte value of
        /// PaymentTypeCategory.Cash. If no stored type has that number, the result is whatever
        /// SingleOrDefaultInternalAsync yields for no match.
        /// </summary>
        public Task<PaymentType> GetDefault(CancellationToken cancellationToken)
        {
            PaymentTypeCategory category = PaymentTypeCategory.Cash;
            return SingleOrDefaultInternalAsync(m => m.Number.Equals((byte)category), cancellationToken);
        }

        /// <summary>
        /// Runs the same Number predicate as ExistsByNumber.
        /// </summary>
        public Task<bool> ContainsPaymentWithNumber(byte number, CancellationToken cancellationToken)
        {
            return AnyInternalAsync(m => m.Number.Equals(number),
                                     cancellationToken);
        }

        public Task<PaymentType> Create(PaymentType paymentType, CancellationToken cancellationToken)
        {
            return InsertInternalAsync(paymentType,
                                        cancellationToken);
        }

        public Task<PaymentType> UpdateOrCreate(PaymentType paymentType, CancellationToken cancellationToken)
        {
            return SaveInternalAsync(paymentType,
                                      cancellationToken);
        }

        /// <summary>
        /// Initialize maps Number as the id, so deleting by id here removes the payment type that
        /// has this number.
        /// </summary>
        public Task<PaymentType> DeleteByNumber(byte paymentTypeNumber, CancellationToken cancellationToken)
        {
            return DeleteByIdInternalAsync(paymentTypeNumber, cancellationToken);
        }

        #endregion
    }
}
