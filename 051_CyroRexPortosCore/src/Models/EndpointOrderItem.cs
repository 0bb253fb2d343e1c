/*
 * Holds a copy of one order item's id, PLU, quantity, comment and course number, with a processing
 * status that can be set for a single endpoint. Create builds it from an OrderItem after checking
 * that the item has an id and lists the endpoint.
 */
using System;
using System.Linq;
using CyroRex.Common.Extensions;
using CyroRex.Math;

namespace CyroRex.Portos.Core.Models
{
    public sealed class EndpointOrderItem
    {
        public EndpointOrderItem(uint id, OrderItemPlu plu, Quantity quantity, string? comment, int? courseNumber)
        {
            Id = id;
            Plu = plu;
            Comment = comment;
            CourseNumber = courseNumber;
            Quantity = quantity;
        }

        public uint Id { get; }

        public OrderItemPlu Plu { get; }

        public Quantity Quantity { get; }

        public string? Comment { get; }

        public int? CourseNumber { get; }

        public EndpointOrderProcessStatus Status { get; set; }

        /// <summary>
        /// Skipped items count as processed, so a context whose items are all Processed or
        /// ProcessSkipped reports itself as done.
        /// </summary>
        public bool IsProcessed => Status == EndpointOrderProcessStatus.Processed || Status == EndpointOrderProcessStatus.ProcessSkipped;

        public static EndpointOrderItem Create(OrderItem orderItem, string endpointName)
        {
            if (orderItem == null)
            {
                throw new ArgumentNullException(nameof(orderItem));
            }

            if (!orderItem.Id.HasValue)
            {
                throw new ArgumentException("Order item has no Id value.", nameof(orderItem));
            }

            // SingleOrDefault throws if the item lists the same endpoint name more than once. A
            // missing name gives null, which leads to the throw below.
            OrderItemEndpoint? orderEndpoint = orderItem.Endpoints.SingleOrDefault(e => e.Name == endpointName);

            if (orderEndpoint == null)
            {
                throw new ArgumentException("Order item does not contain endpoint with name '{0}'".FormatWith(endpointName), nameof(orderItem));
            }
            
            return new EndpointOrderItem(orderItem.Id.Value, orderItem.Plu, orderItem.Quantity, orderItem.Comment, orderItem.CourseNumber);
        }
    }
}
