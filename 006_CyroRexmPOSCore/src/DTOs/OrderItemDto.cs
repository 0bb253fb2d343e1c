/*
 * Maps a single order line between OrderItem and its DTO, converting the nested PLU, quantity and
 * per-endpoint records along the way. ToModel restores Id, PLU, quantity, comment and endpoints
 * only; IsProcessable and IsProcessed are copied out of the model in Create but never written
 * back.
 */
using CyroRex.Common.Extensions;
using CyroRex.Math;
using CyroRex.mPOS.Core.DTOs.Extensions;
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Core.DTOs
{
    public class OrderItemDto
    {
        public uint? Id { get; set; }

        public OrderItemPluDto Plu { get; set; }

        public QuantityDto Quantity { get; set; }

        public string Comment { get; set; }

        public List<OrderItemEndpointDto> Endpoints { get; set; }

        public bool IsProcessable { get; set; }

        public bool IsProcessed { get; set; }

        public OrderItem ToModel()
        {
            // A missing Plu or Quantity falls back to the default value of the model's type
            // instead of throwing.
            var plu = Plu?.ToModel() ?? default;
            var quantity = Quantity?.ToQuantity() ?? default;
            var endpoints = Endpoints?.ToOrderItemEndpoints();
            return new OrderItem
            {
                Id = Id,
                Plu = plu,
                Quantity = quantity,
                Comment = Comment,
                Endpoints = endpoints
            };
        }

        public static OrderItemDto Create(OrderItem item)
        {
            if (item is null)
                throw new ArgumentNullException(nameof(item));

            // IfNotNull converts the PLU only when present, while QuantityDto.Create is called on
            // item.Quantity with no such guard.
            var plu = item.Plu.IfNotNull(OrderItemPluDto.Create);
            var quantity = QuantityDto.Create(item.Quantity);
            // A null Endpoints collection stays null, and an empty one becomes an empty list.
            var endpoints = item.Endpoints?.Select(OrderItemEndpointDto.Create).ToList();
            return new OrderItemDto
            {
                Id = item.Id,
                Plu = plu,
                Quantity = quantity,
                Comment = item.Comment,
                Endpoints = endpoints,
                IsProcessable = item.IsProcessable,
                IsProcessed = item.IsProcessed
            };
        }
    }
}
