/*
 * Holds one ordered PLU line with its quantity and comment, plus the endpoints it is routed to,
 * and takes its status from those endpoints. Create turns a ticket item into an order item whose
 * endpoints each start in Created. The name-based setters find one endpoint and call its checked
 * SetStatus.
 */
using CyroRex.Data;
using CyroRex.Math;
using System;
using System.Linq;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class OrderItem : IDeepCloneable<OrderItem>
    {
        public OrderItem()
        {
            Endpoints = new OrderItemEndpoints();
        }

        public uint? Id { get; set; }

        public OrderItemPlu Plu { get; set; }

        public Quantity Quantity { get; set; }
        public string Comment { get; set; }
        public OrderItemEndpoints Endpoints { get; set; }

        /// <summary>
        /// Processable if any endpoint is Created or Failed, and processed only when every endpoint
        /// is finished, which is also true when there are no endpoints.
        /// </summary>
        public bool IsProcessable => Endpoints.Any(i => i.IsProcessable);

        public bool IsProcessed => Endpoints.All(i => i.IsProcessed);

        public bool IsProcessedByEndpoint(string orderEndpointName)
        {
            // Single throws if no endpoint, or more than one, has this name.
            return Endpoints.Single(e => e.Name == orderEndpointName).IsProcessed;
        }

        public bool IsProcessableByEndpoint(string orderEndpointName)
        {
            // A missing endpoint gives false instead of throwing, but a duplicated name still
            // throws.
            var orderItemEndpoint = Endpoints.SingleOrDefault(e => e.Name == orderEndpointName);

            return orderItemEndpoint != null && orderItemEndpoint.IsProcessable;
        }

        public void SetStatus(string orderEndpointName, OrderStatus status)
        {
            // The change is dated with local time from DateTime.Now.
            SetStatus(orderEndpointName, status, DateTime.Now);
        }

        public void SetStatus(string orderEndpointName, OrderStatus status, DateTime date)
        {
            var orderItemEndpoint = Endpoints.GetByName(orderEndpointName);

            orderItemEndpoint.SetStatus(status, date);
        }

        public bool ContainsEndpoint(string orderEndpointName)
        {
            return Endpoints.Any(e => e.Name == orderEndpointName);
        }

        public static OrderItem Create(TicketItem ticketItem, Quantity? quantity = null)
        {
            if (!ticketItem.Plu.HasOrderEndpoint)
            {
                throw new ArgumentException($"Cannot produce order item from ticket item PLU that has no order endpoints.");
            }

            var orderEndpointNames = ticketItem.Plu.OrderEndpointNames;

            // A null quantity falls back to the ticket item's own quantity; Order.Crate passes the
            // delta quantity here.
            var orderItem = new OrderItem
            {
                Comment = ticketItem.Comment,
                Endpoints = OrderItemEndpoints.Create(orderEndpointNames),
                Plu = OrderItemPlu.Create(ticketItem.Plu),
                Quantity = quantity ?? ticketItem.Quantity,
            };

            // Each new endpoint has an empty history, which reads as Unknown, and Unknown to
            // Created is allowed, so this loop cannot throw.
            foreach (var orderItemEndpoint in orderItem.Endpoints)
            {
                orderItemEndpoint.SetStatus(OrderStatus.Created);
            }

            return orderItem;
        }

        #region IDeepCloneable<OrderItem> Members

        public OrderItem DeepClone()
        {
            // Endpoints are cloned, so status changes on the copy do not reach the original.
            var result = (OrderItem)MemberwiseClone();
            // Plu and Quantity are copied as they are by MemberwiseClone, so only the endpoint
            // tree is separate.
            result.Endpoints = Endpoints?.DeepClone();
            return result;
        }

        #region IDeepCloneable Members

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        #endregion

        #endregion
    }
}
