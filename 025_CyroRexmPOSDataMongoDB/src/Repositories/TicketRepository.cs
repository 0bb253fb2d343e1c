/*
 * Stores tickets in a MongoDB collection by mapping between the Ticket model and TicketDto through
 * the base repository, which does the reading, counting, inserting, saving and deleting.
 * Initialize registers the BSON class maps for the ticket DTO and its items. Translate turns the
 * ticket filter operations into MongoDB filter definitions, mostly yes/no flags that either use a
 * base filter or negate it. Every create or save path, single or batch, first runs ReindexTicket
 * so that items without an id get sequential ids.
 */
namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    using global::MongoDB.Bson.Serialization;
    using global::MongoDB.Bson.Serialization.IdGenerators;
    using global::MongoDB.Driver;
    using CyroRex.Data.MongoDB;
    using CyroRex.Data.MongoDB.Helpers;
    using CyroRex.Data.MongoDB.NData;
    using CyroRex.Data.Querying;
    using CyroRex.mPOS.Core.DTOs;
    using CyroRex.mPOS.Core.Interfaces.Repositories;
    using CyroRex.mPOS.Core.Models;
    using CyroRex.mPOS.Core.Models.Queries;
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading;
    using System.Threading.Tasks;

    public sealed class TicketRepository : QueryableMongoRepositoryBase<Ticket, TicketDto>, ITicketRepository
    {
        public TicketRepository(
            string connectionString,
            string collectionName,
            IQueryableTypePairMappingProvider<Ticket, TicketDto> mappingProvider) 
            : base(connectionString, collectionName, mappingProvider)
        {
        }

        protected override void Initialize()
        {
            // A map is added only if the type has none yet. An empty string Id gets a new ObjectId
            // string on insert.
            BsonClassMapHelper.RegisterClassMapIfMissing<TicketDto>(cm =>
            {
                cm.AutoMap();
                cm.IdMemberMap.SetIdGenerator(StringObjectIdGenerator.Instance);
            });

            // Only these six item properties are mapped, because AutoMap is not called for items.
            BsonClassMapHelper.RegisterClassMapIfMissing<TicketItemDto>(cm =>
            {
                cm.MapProperty(m => m.Id);
                cm.MapProperty(m => m.Plu);
                cm.MapProperty(m => m.Quantity);
                cm.MapProperty(m => m.UnitPriceBrutto);
                cm.MapProperty(m => m.DiscountRate);
                cm.MapProperty(m => m.Comment);
            });
        }

        public Task<Ticket[]> GetAll(CancellationToken cancellationToken)
        {
            return base.FindAllInternalAsync(cancellationToken);
        }

        public Task<IQueryResult<Ticket>> GetAll(TicketQuery query, CancellationToken cancellationToken)
        {
            return base.FindInternalAsync(query, cancellationToken);
        }

        public Task<long> Count(CancellationToken cancellationToken)
        {
            return base.CountInternalAsync(cancellationToken);
        }

        /// <summary>
        /// The ticket query filter is wrapped in count options, and the Count is taken from the
        /// result.
        /// </summary>
        public async Task<long> Count(TicketQueryFilter filter, CancellationToken cancellationToken)
        {
            var opts = new CyroRex.NData.CountOptions<Ticket> {Filter = filter};
            var result = await base.CountInternalAsync(opts, cancellationToken);
            return result.Count;
        }

        public Task<Ticket> Get(string id, CancellationToken cancellationToken)
        {
            return base.FindByIdInternalAsync(id, cancellationToken);
        }

        public Task<bool> Exists(string id, CancellationToken cancellationToken)
        {
            return base.AnyInternalAsync(m => m.Id == id, cancellationToken);
        }

        /// <summary>
        /// Items are renumbered before the insert, so items without ids are stored with ids.
        /// </summary>
        public Task<Ticket> Create(Ticket ticket, CancellationToken cancellationToken)
        {
            ReindexTicket(ref ticket);
            return base.InsertInternalAsync(ticket, cancellationToken);
        }

        public Task<Ticket> UpdateOrCreate(Ticket ticket, CancellationToken cancellationToken)
        {
            ReindexTicket(ref ticket);
            return base.SaveInternalAsync(ticket, cancellationToken);
        }

        /// <summary>
        /// Each ticket in the array has its items renumbered in place before the batch insert. The
        /// tickets are then inserted, whereas UpdateOrCreate passes them to the save method.
        /// </summary>
        public Task<Ticket[]> Create(Ticket[] tickets, CancellationToken cancellationToken)
        {
            for (var i = 0; i < tickets.Length; i++)
            {
                var ticket = tickets[i];
                ReindexTicket(ref ticket);
            }
            return base.InsertInternalAsync(tickets, cancellationToken);
        }

        public Task<Ticket[]> UpdateOrCreate(Ticket[] tickets, CancellationToken cancellationToken)
        {
            for (var i = 0; i < tickets.Length; i++)
            {
                var ticket = tickets[i];
                ReindexTicket(ref ticket);
            }
            return base.SaveInternalAsync(tickets, cancellationToken);
        }

        public Task<Ticket> Delete(string id, CancellationToken cancellationToken)
        {
            return base.DeleteByIdInternalAsync(id, cancellationToken);
        }

        /// <summary>
        /// Gives false with a null result for operations it does not know. Each boolean operation
        /// builds one positive or negative filter and either uses it as it is or negates it.
        /// </summary>
        protected override bool Translate(
            NDataOperationTranslationContext context, out FilterDefinition<TicketDto> result)
        {
            var filterBuilder = Builders<TicketDto>.Filter;
            switch (context.Operation)
            {
                case TicketIsClosedFilterOperation op:
                    var isClosed = op.IsClosed;
                    // A ticket counts as open when CloseInfo is null or missing, and as closed
                    // otherwise.
                    var isOpenFilter = filterBuilder.Eq(x => x.CloseInfo, null);
                    result = isClosed ? !isOpenFilter : isOpenFilter;
                    return true;
                case TicketDeviceNameFilterOperation op:
                    var deviceNames = op.DeviceNames;
                    // A null list of device names does not restrict the result, and the Empty
                    // filter matches every ticket.
                    if (deviceNames == null)
                    {
                        result = filterBuilder.Empty;
                    }
                    else
                    {
                        // A ticket matches if it was created on one of the devices, or if it is
                        // closed and was closed on one of them.
                        result =
                            filterBuilder.In(x => x.OriginDeviceName, deviceNames) |
                            (filterBuilder.Ne(x => x.CloseInfo, null) &
                             filterBuilder.In(x => x.CloseInfo.DeviceName, deviceNames));
                    }
                    return true;
                case TicketHasCustomerFilterOperation op:
                    var hasCustomer = op.HasCustomer;
                    var hasNoCustomerFilter = filterBuilder.Eq(x => x.Customer, null);
                    result = hasCustomer ? !hasNoCustomerFilter : hasNoCustomerFilter;
                    return true;
                case TicketHasDiscountFilterOperation op:
                    var hasDiscount = op.HasDiscount;
                    // A discount is found either on the whole ticket or on at least one item, so a
                    // false flag selects tickets with neither.
                    var hasDiscountFilter = filterBuilder.Gt(x => x.DiscountRate, 0m) |
                        filterBuilder.ElemMatch(x => x.Items,
                            Builders<TicketItemDto>.Filter.Gt(item => item.DiscountRate, 0m));
                    result = hasDiscount ? hasDiscountFilter : !hasDiscountFilter;
                    return true;
                case TicketHasNegativeItemFilterOperation op:
                    var hasNegativeItem = op.HasNegativeItem;
                    // A negative item is one whose gross unit price amount is below zero. When
                    // negated, tickets with no items also match.
                    var hasNegativeItemFilter = filterBuilder.ElemMatch(x => x.Items,
                        Builders<TicketItemDto>.Filter.Lt(item => item.UnitPriceBrutto.Amount, 0));
                    result = hasNegativeItem ? hasNegativeItemFilter : !hasNegativeItemFilter;
                    return true;
                case TicketHasReturnedItemFilterOperation op:
                    var hasReturnedItem = op.HasReturnedItem;
                    // A negative quantity marks a returned item, and this filter is kept apart
                    // from the price check above.
                    var hasReturnedItemFilter = filterBuilder.ElemMatch(x => x.Items,
                        Builders<TicketItemDto>.Filter.Lt(item => item.Quantity.Amount, 0));
                    result = hasReturnedItem ? hasReturnedItemFilter : !hasReturnedItemFilter;
                    return true;
            }
            result = null;
            return false;
        }

        /// <summary>
        /// Numbers each item whose Id is null or 0 after the highest id present, in the order of
        /// the list. Example: ids 2, 0, null give a highest value of 2, so the 0 item becomes 3 and
        /// the null item becomes 4. With no ids at all, numbering starts at 1.
        /// </summary>
        private void ReindexTicket(ref Ticket ticket)
        {
            var toReindex = ticket.Items.Where(i => !i.Id.HasValue || i.Id == 0).ToList();
            if (toReindex.Count > 0)
            {
                var lastId = ticket.Items.Where(i => i.Id.HasValue).Max(i => i.Id).GetValueOrDefault();
                for (var i = 0; i < toReindex.Count; i++)
                {
                    toReindex[i].Id = ++lastId;
                }
            }
        }
    }
}
