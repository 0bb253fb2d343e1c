using System;

namespace CyroRex.mPOS.Core.Models
{
    /// <summary>
    /// Unknown is zero, matching a default status change with no history.
    /// </summary>
    public enum OrderStatus
    {
        Unknown = 0,
        Created = 1,
        ProcessSkipped = 100,
        Sent = 1000,
        Delivered = 2000,
        Refused = 3000,
        Accepted = 4000,
        Failed = 5000,
        Processed = 10000
    }

    public static class OrderStatusExtensions
    {
        public static bool IsAllowedTransitionTo(this OrderStatus previousStatus, OrderStatus to)
        {
            switch (previousStatus)
            {
                case OrderStatus.Unknown:
                    // A new endpoint may fail before it is ever created.
                    return to == OrderStatus.Created || to == OrderStatus.Failed;

                case OrderStatus.Created:
                    // Created may go straight to Processed or be skipped without being sent.
                    return to == OrderStatus.Sent || to == OrderStatus.Failed || to == OrderStatus.ProcessSkipped || to == OrderStatus.Processed;

                case OrderStatus.Sent:
                    return to == OrderStatus.Delivered || to == OrderStatus.Failed;

                case OrderStatus.Delivered:
                    return to == OrderStatus.Refused || to == OrderStatus.Failed || to == OrderStatus.Accepted || to == OrderStatus.Processed;

                case OrderStatus.Refused:
                    return false;

                case OrderStatus.Failed:
                    // Failed may fail again, so repeated retries are allowed.
                    return to == OrderStatus.Failed || to == OrderStatus.Processed || to == OrderStatus.ProcessSkipped;

                case OrderStatus.Accepted:
                    return to == OrderStatus.Failed || to == OrderStatus.Processed;

                case OrderStatus.ProcessSkipped:
                // Refused, ProcessSkipped and Processed are final; nothing can follow them.
                case OrderStatus.Processed:
                    return false;

                default:
                    // Any value outside the enum members throws rather than returning false.
                    throw new ArgumentOutOfRangeException("Unknown order status.");
            }
        }
    }
}
