/*
 * Stores orders as OrderDto documents whose string ids are generated as ObjectIds. Explicit class
 * maps control which members of the nested item, ticket-info and item-endpoint DTOs are stored.
 * Before Create or UpdateOrCreate passes an order on, ReIndexOrderItems gives a numeric id to each
 * item that lacks one. Reads, counts and deletes go through the queryable base helpers with the
 * order's Id.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using CyroRex.Data.MongoDB;
using CyroRex.Data.MongoDB.Helpers;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    // https://mongodb.github.io/mongo-csharp-driver/2.8/reference/bson/mapping/
    public sealed class OrderRepository : QueryableMongoRepositoryBase<Order, OrderDto>, IOrderRepository
    {
        #region Public Constructors

        public OrderRepository(string connectionString, string collectionName, IQueryableTypePairMappingProvider<Order, OrderDto> mappingProvider)
            : base(connectionString, collectionName, mappingProvider)
        {
        }

        #endregion

        #region Protected Methods

        protected override void Initialize()
        {
            // These three maps do not call AutoMap, so only the members listed here are
            // serialized. A new DTO property must be added here or it will not be stored.
            BsonClassMapHelper.RegisterClassMapIfMissing<OrderItemDto>(cm =>
            {
                cm.MapProperty(m => m.Id);
                cm.MapProperty(m => m.Plu);
                cm.MapProperty(m => m.Quantity);
                cm.MapProperty(m => m.Endpoints);
                cm.MapProperty(m => m.Comment);
                cm.MapMember(m => m.IsProcessable);
                cm.MapMember(m => m.IsProcessed);
            });

            BsonClassMapHelper.RegisterClassMapIfMissing<OrderTicketInfoDto>(cm =>
            {
                cm.MapProperty(m => m.Customer);
                cm.MapProperty(m => m.Id);
                cm.MapProperty(m => m.Location);
                cm.MapProperty(m => m.Name);
                cm.MapProperty(m => m.PurchaseType);
            });

            BsonClassMapHelper.RegisterClassMapIfMissing<OrderItemEndpointDto>(cm =>
            {
                cm.MapProperty(m => m.Name);
                cm.MapProperty(m => m.StatusChanges);
                cm.MapMember(m => m.IsProcessable);
                cm.MapMember(m => m.IsProcessed);
                cm.MapMember(m => m.OrderItemStatus);
            });

            BsonClassMapHelper.RegisterClassMapIfMissing<OrderDto>(cm =>
            {
                cm.AutoMap();
                // StringObjectIdGenerator fills an empty string id with a new ObjectId in string
                // form when the document is inserted.
                cm.IdMemberMap.SetIdGenerator(StringObjectIdGenerator.Instance);
                // These two members are mapped explicitly on top of AutoMap so they are stored
                // even if AutoMap's conventions would skip them.
                cm.MapMember(m => m.IsProcessable);
                cm.MapMember(m => m.IsProcessed);
            });
        }

        #endregion

        #region IOrderRepository Members

        public Task<Order[]> GetAll(CancellationToken cancellationToken)
        {
            return FindAllInternalAsync(cancellationToken);
        }

        public Task<IQueryResult<Order>> GetAll(OrderQuery query, CancellationToken cancellationToken)
        {
            return FindInternalAsync(query, cancellationToken);
        }

        public Task<long> Count(CancellationToken cancellationToken)
        {
            return CountInternalAsync(cancellationToken);
        }

        public async Task<long> Count(OrderQueryFilter filter, CancellationToken cancellationToken)
        {
            // The filter is wrapped in count options for the options-based count overload, and the
            // numeric Count is taken out of the result.
            var options = new CyroRex.NData.CountOptions<Order>
            {
                Filter = filter
            };

            var result = await CountInternalAsync(options, cancellationToken);

            return result.Count;
        }

        public Task<Order> Get(string id, CancellationToken cancellationToken)
        {
            return SingleOrDefaultInternalAsync(m => m.Id == id, cancellationToken);
        }

        public Task<bool> Exists(string id, CancellationToken cancellationToken)
        {
            return AnyInternalAsync(m => m.Id == id, cancellationToken);
        }

        public Task<Order> Create(Order order, CancellationToken cancellationToken)
        {
            // Items are numbered before the insert, so every stored item has an Id.
            ReIndexOrderItems(ref order);

            return InsertInternalAsync(order, cancellationToken);
        }

        public Task<Order> UpdateOrCreate(Order order, CancellationToken cancellationToken)
        {
            // The same numbering runs before a save, so items added to an existing order get ids
            // that follow the current highest one.
            ReIndexOrderItems(ref order);

            return SaveInternalAsync(order, cancellationToken);
        }

        public Task<Order> Delete(string id, CancellationToken cancellationToken)
        {
            return DeleteByIdInternalAsync(id, cancellationToken);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gives each item without an Id the next number after the highest existing Id, in list
        /// order. Existing ids are kept and gaps are not filled. For example, ids 2, null, 5, null
        /// become 2, 6, 5, 7. Items is enumerated here, so it must not be null.
        /// </summary>
        private void ReIndexOrderItems(ref Order order)
        {
            var newItems = order.Items.Where(i => !i.Id.HasValue).ToList();

            if (newItems.Count > 0)
            {
                // Max over an empty sequence of nullable ints returns null, so an order where no
                // item has an id starts numbering at 1.
                var lastId = order.Items.Where(i => i.Id.HasValue).Max(i => i.Id) ?? 0;

                for (int i = 0; i < newItems.Count; i++)
                {
                    // The pre-increment means the first new id is one more than the current
                    // maximum.
                    newItems[i].Id = ++lastId;
                }
            }
        }

        #endregion
    }
}
