/*
 * Tracks one item's progress at one named endpoint as a list of dated status changes. The current
 * status is the last entry, or Unknown when there is none. The processed and processable flags are
 * read from that status, and SetStatus checks each move against IsAllowedTransitionTo before
 * adding it.
 */
using CyroRex.Data;
using CyroRex.Reflection.Extensions;
using System;
using System.Linq;
using static CyroRex.Common.Extensions.StringExtensions;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class OrderItemEndpoint : IDeepCloneable<OrderItemEndpoint>
    {
        public OrderItemEndpoint()
        {
            StatusChanges = new OrderItemEndpointStatusChanges();
        }

        public OrderItemEndpoint(string orderDeviceName) : this()
        {
            Name = orderDeviceName;
        }

        public string Name { get; set; }
        public OrderItemEndpointStatusChanges StatusChanges { get; private set; }
        public OrderStatus OrderItemStatus
        {
            get
            {
                var orderItemEndpointStatus = OrderStatus.Unknown;

                // With no changes recorded, the default entry is not used and the status stays
                // Unknown.
                var lastStatusChange = StatusChanges.LastOrDefault();

                if (!lastStatusChange.EqualsDefaultValue())
                {
                    orderItemEndpointStatus = lastStatusChange.Status;
                }

                return orderItemEndpointStatus;
            }
        }
        public bool IsProcessed
        {
            get
            {
                var status = OrderItemStatus;

                // Refused, Processed and ProcessSkipped allow no further transition, so an
                // endpoint in any of them is finished.
                switch (status)
                {
                    case OrderStatus.Refused:
                    case OrderStatus.Processed:
                    case OrderStatus.ProcessSkipped:
                        return true;

                    default:
                        return false;
                }
            }
        }

        public bool IsProcessable
        {
            get
            {
                // Created and Failed are the statuses from which both Processed and ProcessSkipped
                // can be reached directly.
                return OrderItemStatus == OrderStatus.Created || OrderItemStatus == OrderStatus.Failed;
            }
        }

        public void SetStatus(OrderStatus status)
        {
            SetStatus(status, DateTime.Now);
        }

        public void SetStatus(OrderStatus status, DateTime date)
        {
            // The date is not compared with earlier entries, so the current status is the last one
            // added, not the one with the latest date. For example, Created to Sent is accepted,
            // but any change after Processed throws InvalidOperationException and leaves the
            // history unchanged.
            var previousStatus = OrderItemStatus;

            if (!previousStatus.IsAllowedTransitionTo(status))
            {
                throw new InvalidOperationException("Transition from '{0}' to '{1}' is not allowed.".FormatWith(Enum.GetName(typeof(OrderStatus), previousStatus), Enum.GetName(typeof(OrderStatus), status)));
            }

            var statusChange = new OrderItemEndpointStatusChange(status, date);

            StatusChanges.Add(statusChange);
        }

        #region IDeepCloneable<OrderItemEndpoint> Members

        public OrderItemEndpoint DeepClone()
        {
            var result = (OrderItemEndpoint)MemberwiseClone();
            // Name is copied by MemberwiseClone, and the history gets its own list, so SetStatus
            // on the copy does not touch the original.
            result.StatusChanges = StatusChanges.DeepClone();
            return result;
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
