/*
 * Copies an order status and its date between OrderItemEndpointStatusChange and its DTO; both
 * directions just carry the two values, and Create does not check for null.
 */
using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.mPOS.Core.DTOs
{
    public class OrderItemEndpointStatusChangeDto
    {
        public OrderStatus Status { get; set; }

        public DateTime Date { get; set; }

        public OrderItemEndpointStatusChange ToModel()
        {
            return new OrderItemEndpointStatusChange(Status, Date);
        }

        public static OrderItemEndpointStatusChangeDto Create(OrderItemEndpointStatusChange statusChange)
        {
            return new OrderItemEndpointStatusChangeDto { Status = statusChange.Status, Date = statusChange.Date };
        }
    }
}
