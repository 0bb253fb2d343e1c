/*
 * Converts the state of one order item at one named endpoint, including its list of timestamped
 * status changes, between model and DTO.
 */
using System.Collections.Generic;
using System.Linq;
using CyroRex.Portos.Core.DTOs.Extensions;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class OrderItemEndpointDto
    {
        public string Name { get; set; }

        public List<OrderItemEndpointStatusChangeDto> StatusChanges { get; set; }

        public OrderStatus OrderItemStatus { get; set; }

        public bool IsProcessed { get; set; }

        public bool IsProcessable { get; set; }

        #region To model methods

        public OrderItemEndpoint ToModel()
        {
            // The model is built from Name alone, and the status changes are appended to its own
            // list. OrderItemStatus, IsProcessed and IsProcessable from the DTO are therefore not
            // passed in.
            var model = new OrderItemEndpoint(Name);
            
            var statusChanges = StatusChanges?.ToOrderItemEndpointStatusChanges();
            if (statusChanges != null)
                model.StatusChanges.AddRange(statusChanges);

            return model;
        }

        #endregion

        #region Create methods

        public static OrderItemEndpointDto Create(OrderItemEndpoint endpoint)
        {
            // Each status change is converted by OrderItemEndpointStatusChangeDto.Create, and a
            // null list stays null.
            var statusChanges = endpoint.StatusChanges?.Select(OrderItemEndpointStatusChangeDto.Create).ToList();

            return new OrderItemEndpointDto
            {
                Name = endpoint.Name,
                StatusChanges = statusChanges,
                OrderItemStatus = endpoint.OrderItemStatus,
                IsProcessable = endpoint.IsProcessable,
                IsProcessed = endpoint.IsProcessed
            };
        }

        #endregion
    }
}
