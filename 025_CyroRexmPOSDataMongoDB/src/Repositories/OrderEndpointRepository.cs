/*
 * Stores order endpoints as OrderEndpointDto documents, using the injected type-pair mapping
 * provider to convert between the model and the DTO. The DTO's Name is the document id, so there
 * is one document per name. GetByName, ExistsByName and DeleteByName all work on that same key.
 * DeleteByName passes the name straight to the id-based delete helper. The remaining methods hand
 * listing, querying, counting, inserting and saving off to the queryable base class.
 */
using MongoDB.Bson.Serialization;
using CyroRex.Data.MongoDB;
using CyroRex.Data.MongoDB.Helpers;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    // https://mongodb.github.io/mongo-csharp-driver/2.8/reference/bson/mapping/
    public sealed class OrderEndpointRepository : QueryableMongoRepositoryBase<OrderEndpoint, OrderEndpointDto>, IOrderEndpointRepository
    {
        #region Public Constructors

        /// <summary>
        /// Here the mapping provider is supplied by the caller, unlike the key-value repository,
        /// which builds its own shared instance.
        /// </summary>
        public OrderEndpointRepository(string connectionString, string collectionName, IQueryableTypePairMappingProvider<OrderEndpoint, OrderEndpointDto> mappingProvider)
            : base(connectionString, collectionName, mappingProvider)
        {
        }

        #endregion

        #region Protected Methods

        protected override void Initialize()
        {
            BsonClassMapHelper.RegisterClassMapIfMissing<OrderEndpointDto>(cm =>
            {
                cm.AutoMap();
                // Since Name is the id, a second endpoint with a name that is already stored
                // refers to the same document.
                cm.SetIdMember(cm.GetMemberMap(c => c.Name));
            });
        }

        #endregion

        #region IOrderEndpointRepository Members

        public Task<OrderEndpoint[]> GetAll(CancellationToken cancellationToken)
        {
            return FindAllInternalAsync(cancellationToken);
        }

        /// <summary>
        /// The query object is passed on unchanged, and the base class turns it into the query
        /// result.
        /// </summary>
        public Task<IQueryResult<OrderEndpoint>> GetAll(OrderEndpointQuery query, CancellationToken cancellationToken)
        {
            return FindInternalAsync(query, cancellationToken);
        }

        public Task<long> Count(CancellationToken cancellationToken)
        {
            return CountInternalAsync(cancellationToken);
        }

        public async Task<long> Count(OrderEndpointQueryFilter filter, CancellationToken cancellationToken)
        {
            // The filter is wrapped in count options so the options-based count overload can be
            // used, and only the Count field of its result is returned.
            var options = new CyroRex.NData.CountOptions<OrderEndpoint>
            {
                Filter = filter
            };

            var result = await CountInternalAsync(options, cancellationToken);

            return result.Count;
        }

        public Task<OrderEndpoint> GetByName(string name, CancellationToken cancellationToken)
        {
            // The predicate is written against the OrderEndpoint model, not the DTO, and the base
            // class receives it unchanged.
            return SingleOrDefaultInternalAsync(m => m.Name == name, cancellationToken);
        }

        public Task<bool> ExistsByName(string name, CancellationToken cancellationToken)
        {
            return AnyInternalAsync(m => m.Name == name, cancellationToken);
        }

        public Task<OrderEndpoint> Create(OrderEndpoint orderEndpoint, CancellationToken cancellationToken)
        {
            // Create goes through the insert helper, while UpdateOrCreate below goes through the
            // save helper.
            return InsertInternalAsync(orderEndpoint, cancellationToken);
        }

        public Task<OrderEndpoint> UpdateOrCreate(OrderEndpoint orderEndpoint, CancellationToken cancellationToken)
        {
            return SaveInternalAsync(orderEndpoint, cancellationToken);
        }

        public Task<OrderEndpoint> DeleteByName(string name, CancellationToken cancellationToken)
        {
            // The name is used as the id here because the class map made Name the id member.
            return DeleteByIdInternalAsync(name, cancellationToken);
        }

        #endregion
    }
}
