/*
 * Maps one order item's state at one named endpoint. ToModel rebuilds the model from Name and the
 * status history alone, so OrderItemStatus, IsProcessed and IsProcessable go only from model to
 * DTO, through Create.
 */
using CyroRex.mPOS.Core.DTOs.Extensions;
using CyroRex.mPOS.Core.Models;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Core.DTOs
{
    public class OrderItemEndpointDto
    {
        public string Name { get; set; }

        public List<OrderItemEndpointStatusChangeDto> StatusChanges { get; set; }

        public OrderStatus OrderItemStatus { get; set; }

        public bool IsProcessed { get; set; }

        public bool IsProcessable { get; set; }

        public OrderItemEndpoint ToModel()
        {
            var result = new OrderItemEndpoint(Name);
            var statusChanges = StatusChanges?.ToOrderItemEndpointStatusChanges();
            // Converted changes are appended to the StatusChanges collection that the model
            // already holds after construction; a null list in the DTO leaves that collection as
            // it is.
            if (statusChanges != null)
            {
                result.StatusChanges.AddRange(statusChanges);
            }
            return result;
        }

        public static OrderItemEndpointDto Create(OrderItemEndpoint endpoint)
        {
            // Create does not check endpoint for null, so a null argument throws
            // NullReferenceException here.
            var statusHistory = endpoint.StatusChanges?.Select(OrderItemEndpointStatusChangeDto.Create).ToList();
            return new OrderItemEndpointDto
            {
                Name = endpoint.Name,
                StatusChanges = statusHistory,
                OrderItemStatus = endpoint.OrderItemStatus,
                IsProcessable = endpoint.IsProcessable,
                IsProcessed = endpoint.IsProcessed
            };
        }
    }
}
