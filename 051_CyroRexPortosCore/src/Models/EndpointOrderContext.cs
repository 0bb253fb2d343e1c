/*
 * Gives one endpoint a view of an order. The constructor keeps the order, takes the items that
 * GetProcessableItemsByEndpoint returns for the endpoint name and wraps each one as an
 * EndpointOrderItem. Id, Number, DeviceName and the ticket are read from the kept order each time,
 * so they follow later changes to it. The status setters write twice: once to the wrapped item,
 * and once, converted by ToOrderStatus, to the matching endpoint entry in the order, so both views
 * stay in step.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CyroRex.Collections.Extensions;
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Extensions;

namespace CyroRex.Portos.Core.Models
{
    public sealed class EndpointOrderContext
    {
        private readonly Order order;

        public EndpointOrderContext(Order order, UserInfo user, string endpointName)
        {
            if (endpointName.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(endpointName));
            }

            this.order = order ?? throw new ArgumentNullException(nameof(order));

            UserInfo = user ?? throw new ArgumentNullException(nameof(user));
            EndpointName = endpointName;
            // Items is built only once, here, so items added to the order later do not appear in
            // this context.
            Items = order.Items.GetProcessableItemsByEndpoint(endpointName).Select(i => EndpointOrderItem.Create(i, endpointName)).ToReadOnlyCollection();
        }

        #region Order Info

        public string Id => order.Id;
        public int Number => order.Number;
        public string DeviceName => order.DeviceName;

        public OrderTicketInfo TicketInfo => order.Ticket;

        #endregion

        public UserInfo UserInfo { get; }

        public ReadOnlyCollection<EndpointOrderItem> Items { get; }

        public string EndpointName { get; private set; }

        /// <summary>
        /// With no items, IsProcessed is true and IsProcessable is false.
        /// </summary>
        public bool IsProcessed => Items.All(i => i.IsProcessed);

        public bool IsProcessable => Items.Any(i => !i.IsProcessed);

        public void SetOrderItemStatus(uint itemId, EndpointOrderProcessStatus processStatus)
        {
            EndpointOrderItem endpointOrderItem = Items.Single(i => i.Id == itemId);
            endpointOrderItem.Status = processStatus;

            OrderStatus orderStatus = processStatus.ToOrderStatus();

            order.SetOrderItemStatus(itemId, EndpointName, orderStatus);
        }

        public void SetAllOrderItemsStatus(EndpointOrderProcessStatus processStatus)
        {
            OrderStatus orderStatus = processStatus.ToOrderStatus();

            foreach (EndpointOrderItem endpointOrderItem in Items)
            {
                endpointOrderItem.Status = processStatus;
                order.SetOrderItemStatus(endpointOrderItem.Id, EndpointName, orderStatus);
            }
        }
    }
}
