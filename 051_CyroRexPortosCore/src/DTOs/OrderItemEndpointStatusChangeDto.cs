/*
 * Carries one status with the time it was set, copying both fields straight across in ToModel and
 * Create. The model is built through its constructor, so the argument order Status, Date matters.
 */
using System;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class OrderItemEndpointStatusChangeDto
    {
        public OrderStatus Status { get; set; }

        public DateTime Date { get; set; }

        #region To model methods

        public OrderItemEndpointStatusChange ToModel()
        {
            return new OrderItemEndpointStatusChange(Status, Date);
        }

        #endregion

        #region Create methods

        public static OrderItemEndpointStatusChangeDto Create(OrderItemEndpointStatusChange statusChange)
        {
            return new OrderItemEndpointStatusChangeDto
            {
                Status = statusChange.Status,
                Date = statusChange.Date
            };
        }

        #endregion
    }
}
