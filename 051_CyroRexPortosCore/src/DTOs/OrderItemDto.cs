/*
 * Converts one order line, with its product entry, quantity, comment, course number and
 * per-endpoint status lists, between model and DTO. OrderDto calls it for each item, and it passes
 * each endpoint on to OrderItemEndpointDto.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.DTOs.Extensions;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class OrderItemDto
    {
        public uint? Id { get; set; }

        public OrderItemPluDto Plu { get; set; }

        public QuantityDto Quantity { get; set; }

        public string Comment { get; set; }

        public List<OrderItemEndpointDto> Endpoints { get; set; }

        public int? CourseNumber { get; set; }

        public bool IsProcessable { get; set; }

        public bool IsProcessed { get; set; }
        
        #region To model methods

        public OrderItem ToModel()
        {
            // When Plu or Quantity is missing, the model gets the default value of the model type
            // instead of the conversion failing.
            var orderItemPlu = Plu?.ToModel() ?? default;
            var quantity = Quantity?.ToQuantity() ?? default;
            var endpoints = Endpoints?.ToOrderItemEndpoints();

            // IsProcessable and IsProcessed are left out here, so they only flow outward through
            // Create.
            return new OrderItem
            {
                Id = Id,
                Plu = orderItemPlu,
                Quantity = quantity,
                Comment = Comment,
                Endpoints = endpoints,
                CourseNumber = CourseNumber
            };
        }

        #endregion

        #region Create methods

        public static OrderItemDto Create(OrderItem item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            var plu = item.Plu.IfNotNull(OrderItemPluDto.Create);
            var quantity = QuantityDto.Create(item.Quantity);
            // A null endpoint list stays null, while an empty one gives an empty list.
            var endpoints = item.Endpoints?.Select(OrderItemEndpointDto.Create).ToList();

            return new OrderItemDto
            {
                Id = item.Id,
                Plu = plu,
                Quantity = quantity,
                Comment = item.Comment,
                Endpoints = endpoints,
                CourseNumber = item.CourseNumber,
                IsProcessable = item.IsProcessable,
                IsProcessed = item.IsProcessed
            };
        }

        #endregion
    }
}
