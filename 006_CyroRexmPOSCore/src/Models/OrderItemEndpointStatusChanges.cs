/*
 * Stores the dated status history of an order item endpoint as a list of status-and-date values
 * that cannot change after creation. DeepClone copies the entries into a new list. Each entry is a
 * struct with get-only properties, so copying the values is enough to keep the two histories
 * apart.
 */
using CyroRex.Data;
using System;
using System.Collections.Generic;

namespace CyroRex.mPOS.Core.Models
{
    public struct OrderItemEndpointStatusChange
    {
        public OrderItemEndpointStatusChange(OrderStatus status, DateTime date)
        {
            this.Date = date;
            this.Status = status;
        }

        public OrderStatus Status { get; }
        public DateTime Date { get; }
    }

    public sealed class OrderItemEndpointStatusChanges : List<OrderItemEndpointStatusChange>, IDeepCloneable<OrderItemEndpointStatusChanges>
    {
        public OrderItemEndpointStatusChanges()
        {
        }

        /// <summary>
        /// DeepClone uses this to copy the entries in their existing order.
        /// </summary>
        public OrderItemEndpointStatusChanges(IEnumerable<OrderItemEndpointStatusChange> collection) : base(collection)
        {
        }

        #region IDeepCloneable<OrderItemEndpointStatusChanges> Members

        public OrderItemEndpointStatusChanges DeepClone()
        {
            return new OrderItemEndpointStatusChanges(this);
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
