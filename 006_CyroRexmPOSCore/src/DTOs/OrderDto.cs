using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.DTOs.Extensions;
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CyroRex.mPOS.Core.DTOs
{
    /// <summary>Represents a data transfer model for internal order.</summary>
    public class OrderDto
    {
        /// <summary>Identifier of the order (DOCNO)</summary>
        [Key]
        public string Id { get; set; }

        /// <summary>Number of the order.</summary>
        public int Number { get; set; }

        /// <summary>Device name (ECR) generated the order.</summary>
        public string DeviceName { get; set; }

        /// <summary>User (Cashier) created the order.</summary>
        public UserInfoDto User { get; set; }

        /// <summary>Ticket of the order.</summary>
        public OrderTicketInfoDto Ticket { get; set; }

        /// <summary>Items of the order.</summary>
        public List<OrderItemDto> Items { get; set; }

        /// <summary>Indicates whether the order is fully processed by all endpoints.</summary>
        public bool IsProcessed { get; set; }

        /// <summary>Indicates whether the order can be processed by configured endpoints.</summary>
        public bool IsProcessable { get; set; }

        /// <summary>Converts the DTO to model.</summary>
        public Order ToModel()
        {
            // Sub-objects are converted before the model enters its init block, so a failing
            // conversion leaves no half-initialised order behind.
            var user = User?.ToModel();
            var ticket = Ticket?.ToModel();
            var items = Items?.ToOrderItems();
            var result = new Order();
            // Properties are set between BeginInit and EndInit; any checks the model runs at
            // EndInit see the complete order.
            result.BeginInit();
            result.Id = Id;
            result.Number = Number;
            result.DeviceName = DeviceName;
            result.User = user;
            result.Ticket = ticket;
            result.Items = items;
            // IsProcessed and IsProcessable are not copied back; on the model they come from its
            // own state, not from the transfer object.
            result.EndInit();
            return result;
        }

        /// <summary>
        /// Builds the transfer object from an order, including the computed IsProcessed and
        /// IsProcessable flags; a null user, ticket or item list stays null.
        /// </summary>
        public static OrderDto Create(Order order)
        {
            if (order is null)
                throw new ArgumentNullException(nameof(order));

            var user = order.User.IfNotNull(UserInfoDto.Create);
            var ticket = order.Ticket.IfNotNull(OrderTicketInfoDto.Create);
            var items = order.Items?.Select(OrderItemDto.Create).ToList();
            return new OrderDto
            {
                Id = order.Id,
                Number = order.Number,
                DeviceName = order.DeviceName,
                User = user,
                Ticket = ticket,
                Items = items,
                IsProcessable = order.IsProcessable,
                IsProcessed = order.IsProcessed
            };
        }
    }
}
