/*
 * Maps an order between its model and a transfer shape, as the top of a tree whose user, ticket
 * and items each convert through their own DTO types. ToModel walks down that tree turning DTOs
 * into models, and Create walks it the other way. A field added to Order must therefore be copied
 * in both methods.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.DTOs.Extensions;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class OrderDto
    {
        [Key]
        public string Id { get; set; }

        public int Number { get; set; }

        public string DeviceName { get; set; }

        public UserInfoDto User { get; set; }

        public OrderTicketInfoDto Ticket { get; set; }

        public List<OrderItemDto> Items { get; set; }

        public bool IsProcessed { get; set; }

        public bool IsProcessable { get; set; }

        #region To model methods
        /// <summary>
        /// Builds an Order from this DTO, and a null user, ticket or item list stays null in the
        /// model. IsProcessed and IsProcessable are not copied here, so they only travel from model
        /// to DTO.
        /// </summary>
        public Order ToModel()
        {
            var userInfo = User?.ToModel();
            var ticketInfo = Ticket?.ToModel();
            var orderItems = Items?.ToOrderItems();

            return new Order
            {
                Id = Id,
                Number = Number,
                DeviceName = DeviceName,
                User = userInfo,
                Ticket = ticketInfo,
                Items = orderItems
            };
        }
        #endregion
        
        #region Create methods

        public static OrderDto Create(Order order)
        {
            if (order == null)
                throw new System.ArgumentNullException(nameof(order));

            var userInfo = order.User.IfNotNull(UserInfoDto.CreateOrNull);
            var ticketInfo = order.Ticket.IfNotNull(OrderTicketInfoDto.Create);
            // A null item list stays null rather than becoming empty, and each item is converted
            // by OrderItemDto.Create, which throws on a null item.
            var orderItems = order.Items?.Select(OrderItemDto.Create).ToList();

            return new OrderDto
            {
                Id = order.Id,
                Number = order.Number,
                DeviceName = order.DeviceName,
                User = userInfo,
                Ticket = ticketInfo,
                Items = orderItems,
                IsProcessable = order.IsProcessable,
                IsProcessed = order.IsProcessed
            };
        }

        #endregion
    }
}
