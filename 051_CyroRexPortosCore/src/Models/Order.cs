/*
 * Models an order as a resource of items, where each item carries per-endpoint entries with their
 * own status. Crate builds a new order from the pending entries of a ticket items delta.
 * GetProcessableEndpointOrderContexts splits the order into one EndpointOrderContext per endpoint
 * name. The SetOrderItem(s)Status overloads push a status to every endpoint entry, to the entries
 * of one endpoint, or to one item. Processing state is worked out from the items and is not stored
 * on the order.
 */
using System.Collections.Generic;
using System.Linq;
using CyroRex.Data;
using CyroRex.Math;
using CyroRex.Portos.Core.Models.Deltas;

namespace CyroRex.Portos.Core.Models
{
    public sealed class Order : Resource, IDeepCloneable<Order>
    {
        public Order() : base("orders")
        {
            Items = new OrderItems();
        }

        public string Id { get; set; } = default!;

        public int Number { get; set; }

        public string? DeviceName { get; set; }

        public UserInfo? User { get; set; }

        public OrderTicketInfo? Ticket { get; set; }

        public OrderItems Items { get; set; } = default!;

        public bool IsProcessed => Items.All(i => i.IsProcessed);

        public bool IsProcessable => Items.Any(i => i.IsProcessable);

        public bool IsProcessableByEndpoint(string orderEndpointName)
        {
            // Only items that list the endpoint are checked, so items routed elsewhere cannot make
            // the order count as processable here.
            return Items.Where(i => i.ContainsEndpoint(orderEndpointName)).Any(i => i.IsProcessableByEndpoint(orderEndpointName));
        }

        public bool ContainsEndpoint(string orderEndpointName)
        {
            return Items.Any(i => i.ContainsEndpoint(orderEndpointName));
        }

        public EndpointOrderContext[] GetProcessableEndpointOrderContexts()
        {
            UserInfo? orderUserInfo = User;

            // Endpoint names are collected from every item and deduplicated, so an endpoint that
            // appears on two items yields one context. Contexts with no unprocessed item are
            // dropped. Example: items with endpoints {A, B} and {B} give contexts for A and B.
            return Items
                   .SelectMany(i => i.Endpoints)
                   .Select(i => i.Name)
                   .Distinct()
                   .ToArray()
                   .Select(endpointName => new EndpointOrderContext(this, orderUserInfo!, endpointName))
                   .Where(context => context.IsProcessable)
                   .ToArray();
        }

        public void SetOrderItemsStatus(OrderStatus status)
        {
            // The endpoint entries are copied to an array before the loop, so SetStatus runs over
            // a fixed set.
            OrderItemEndpoint[] orderItemsEndpoins = Items.SelectMany(i => i.Endpoints).ToArray();

            foreach (OrderItemEndpoint endpoint in orderItemsEndpoins)
            {
                endpoint.SetStatus(status);
            }
        }

        public void SetOrderItemsStatus(string orderEndpointName, OrderStatus status)
        {
            OrderItemEndpoint[] orderItemsEndpoins = Items.SelectMany(i => i.Endpoints).Where(e => e.Name == orderEndpointName).ToArray();

            foreach (OrderItemEndpoint endpoint in orderItemsEndpoins)
            {
                endpoint.SetStatus(status);
            }
        }

        public void SetOrderItemStatus(uint orderItemId, OrderStatus status)
        {
            OrderItem orderItem = Items.Get(orderItemId);

            foreach (OrderItemEndpoint endpoint in orderItem.Endpoints)
            {
                endpoint.SetStatus(status);
            }
        }

        public void SetOrderItemStatus(uint orderItemId, string orderEndpointName, OrderStatus status)
        {
            OrderItem orderItem = Items.Get(orderItemId);
            OrderItemEndpoint orderItemEndpoint = orderItem.Endpoints.GetByName(orderEndpointName);

            orderItemEndpoint.SetStatus(status);
        }

        public static Order Crate(TicketItemsDelta itemsDelta, OrderTicketInfo orderTicketInfo, string orderOriginDeviceName, int number, UserInfo userInfo)
        {
            var newOrder = new Order
            {
                DeviceName = orderOriginDeviceName,
                Number = number,
                Ticket = orderTicketInfo,
                User = userInfo.DeepClone()
            };

            // Only delta entries flagged IsOrderPending become items. Each uses the current
            // instance, or the original one when Instance is null, and orders only the quantity
            // delta, not the full quantity.
            OrderItem[] newOrderItems = (from ticketItemWithPendingOrder in itemsDelta.Where(i => i.IsOrderPending)
                                         select OrderItem.Create(ticketItemWithPendingOrder.Instance ?? ticketItemWithPendingOrder.OriginalInstance!, ticketItemWithPendingOrder.QuantityDelta)).ToArray();

            newOrder.Items.AddRange(newOrderItems);

            return newOrder;
        }

        #region IDeepCloneable<Order> Members

        public Order DeepClone()
        {
            // MemberwiseClone copies Id, Number, DeviceName and the Ticket reference, so the
            // Ticket object stays shared. User and Items are then replaced by their own deep
            // clones.
            var cloned = (Order)MemberwiseClone();

            cloned.User = User?.DeepClone();
            cloned.Items = Items?.DeepClone();

            return cloned;
        }

        object IDeepCloneable.DeepClone() => DeepClone();

        #endregion

        public override string GetId()
        {
            return Id;
        }

        public override string ToString() => $"Order #{Number}, {Items.Count} item(s), {(IsProcessable ? "processable" : string.Empty)} {(IsProcessed ? "processed" : string.Empty)}";
    }
}
