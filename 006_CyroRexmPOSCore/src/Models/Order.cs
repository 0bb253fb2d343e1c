/*
 * Models an order made from a ticket, whose items each go to one or more named endpoints, and
 * works out its status from the items and their per-endpoint histories. Crate turns the pending
 * lines of a ticket delta into items whose endpoints start in Created. The status setters call
 * OrderItemEndpoint.SetStatus, which checks each transition, and DeepClone copies the user and the
 * item tree.
 */
using CyroRex.Data;
using System.Collections.Generic;
using System.Linq;
using CyroRex.mPOS.Core.Models.Deltas;
using CyroRex.Validation;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class Order : Model<string>, IDeepCloneable<Order>
    {
        public Order() : base()
        {
            Items = new OrderItems();
        }

        public string Id { get; set; }
        public int Number { get; set; }
        public string DeviceName { get; set; }
        public UserInfo User { get; set; }
        public OrderTicketInfo Ticket { get; set; }
        public OrderItems Items { get; set; }


        public bool IsProcessed
        {
            get
            {
                // All is true on an empty sequence, so an order with no items counts as processed.
                return Items.All(i => i.IsProcessed);
            }
        }

        public bool IsProcessable
        {
            get
            {
                // True when some item has an endpoint in Created or Failed, and false for an order
                // with no items.
                return Items.Any(i => i.IsProcessable);
            }
        }

        public bool IsProcessableByEndpoint(string orderEndpointName)
        {
            // The Where only skips items without the endpoint, and IsProcessableByEndpoint would
            // return false for those anyway.
            return Items
                .Where(i => i.ContainsEndpoint(orderEndpointName))
                .Any(i => i.IsProcessableByEndpoint(orderEndpointName));
        }

        public bool ContainsEndpoint(string orderEndpointName)
        {
            return Items.Any(i => i.ContainsEndpoint(orderEndpointName));
        }

        public EndpointOrderContext[] GetProcessableEndpointOrderContexts()
        {
            var user = User;

            // Each endpoint name is taken once across all items, so items routed to Kitchen and to
            // Kitchen plus Bar give two contexts, and only those reporting IsProcessable are kept.
            return Items
                .SelectMany(i => i.Endpoints)
                .Select(i => i.Name)
                .Distinct()
                .ToArray()
                .Select(endpointName => new EndpointOrderContext(this, user, endpointName))
                .Where(context => context.IsProcessable)
                .ToArray();
        }

        public void SetOrderItemsStatus(OrderStatus status)
        {
            // A disallowed transition on any endpoint throws after the earlier endpoints have
            // already been updated.
            foreach (var orderItemEndpoint in Items.SelectMany(i => i.Endpoints).ToArray())
            {
                orderItemEndpoint.SetStatus(status);
            }
        }

        public void SetOrderItemsStatus(string orderEndpointName, OrderStatus status)
        {
            foreach (var orderItemEndpoint in Items.SelectMany(i => i.Endpoints).Where(e => e.Name == orderEndpointName).ToArray())
            {
                orderItemEndpoint.SetStatus(status);
            }
        }

        public void SetOrderItemStatus(uint orderItemId, OrderStatus status)
        {
            var orderItem = Items.Get(orderItemId);

            foreach (var orderItemEndpoint in orderItem.Endpoints)
            {
                orderItemEndpoint.SetStatus(status);
            }
        }

        public void SetOrderItemStatus(uint orderItemId, string orderEndpointName, OrderStatus status)
        {
            var orderItem = Items.Get(orderItemId);

            orderItem.Endpoints.GetByName(orderEndpointName).SetStatus(status);
        }

        public static Order Crate(TicketItemsDelta itemsDelta, OrderTicketInfo orderTicketInfo, string orderOriginDeviceName, int number, UserInfo userInfo)
        {
            // The user is deep-cloned so later changes to the caller's UserInfo do not reach the
            // order.
            var order = new Order
            {
                DeviceName = orderOriginDeviceName,
                Number = number,
                Ticket = orderTicketInfo,
                User = userInfo.DeepClone()
            };

            // Only pending delta entries become items, using OriginalInstance when Instance is
            // null and taking the delta quantity. A PLU without order endpoints makes
            // OrderItem.Create throw, so no order is returned.
            var items = itemsDelta
                .Where(i => i.IsOrderPending)
                .Select(i => OrderItem.Create(i.Instance ?? i.OriginalInstance, i.QuantityDelta))
                .ToArray();

            order.Items.AddRange(items);

            return order;
        }

        #region IDeepCloneable<Order> Members

        public Order DeepClone()
        {
            // Ticket stays shared with the original, while User and Items are replaced by clones,
            // and a null stays null.
            var order = (Order)MemberwiseClone();
            order.User = User?.DeepClone();
            order.Items = Items?.DeepClone();
            return order;
        }

        #region IDeepCloneable Members

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        #endregion

        #endregion

        public override string GetId()
        {
            return Id;
        }

        public override string ToString()
        {
            // The two flags print independently, so an empty order reads as processed but not
            // processable.
            return $"Order #{Number}, {Items.Count} item(s), {(IsProcessable ? "processable" : string.Empty)} {(IsProcessed ? "processed" : string.Empty)}";
        }
    }
}
