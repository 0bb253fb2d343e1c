/*
 * Sets out which order status changes are allowed; OrderItemEndpoint.SetStatus checks this before
 * it records each change.
 */
using System;

namespace CyroRex.mPOS.Core.Models
{
    public static class OrderStatusExtensions
    {
        public static bool IsAllowedTransitionTo(this OrderStatus previousStatus, OrderStatus to)
        {
            // A typical path is Unknown, Created, Sent, Delivered, Accepted, Processed, and
            // Created may also jump straight to Processed or ProcessSkipped.
            switch (previousStatus)
            {
                case OrderStatus.Unknown:
                    return to == OrderStatus.Created || to == OrderStatus.Failed;

                case OrderStatus.Created:
                    return to == OrderStatus.Sent || to == OrderStatus.Failed || to == OrderStatus.ProcessSkipped || to == OrderStatus.Processed;

                case OrderStatus.Sent:
                    return to == OrderStatus.Delivered || to == OrderStatus.Failed;

                case OrderStatus.Delivered:
                    return to == OrderStatus.Refused || to == OrderStatus.Failed || to == OrderStatus.Accepted || to == OrderStatus.Processed;

                // Refused, like ProcessSkipped and Processed below, is final and accepts no
                // further status.
                case OrderStatus.Refused:
                    return false;

                // Failed may follow Failed, so each of several failures can be recorded, and it
                // can still end in Processed or ProcessSkipped.
                case OrderStatus.Failed:
                    return to == OrderStatus.Failed || to == OrderStatus.Processed || to == OrderStatus.ProcessSkipped;

                case OrderStatus.Accepted:
                    return to == OrderStatus.Failed || to == OrderStatus.Processed;

                case OrderStatus.ProcessSkipped:
                case OrderStatus.Processed:
                    return false;

                default:
                    throw new ArgumentOutOfRangeException("Unknown order status.");
            }
        }
    }
}
