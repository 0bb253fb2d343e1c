/*
 * Converts an EndpointOrderProcessStatus to the OrderStatus member with the same name. Each member
 * has its own case, so the mapping does not depend on how the two enums number their members.
 */
using System;

using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Extensions
{
    public static class OrderStatusExtensions
    {
        public static OrderStatus ToOrderStatus(this EndpointOrderProcessStatus status)
        {
            switch (status)
            {
                case EndpointOrderProcessStatus.Unknown:
                    return OrderStatus.Unknown;
                case EndpointOrderProcessStatus.Delivered:
                    return OrderStatus.Delivered;
                case EndpointOrderProcessStatus.Refused:
                    return OrderStatus.Refused;
                case EndpointOrderProcessStatus.Failed:
                    return OrderStatus.Failed;
                case EndpointOrderProcessStatus.Accepted:
                    return OrderStatus.Accepted;
                case EndpointOrderProcessStatus.ProcessSkipped:
                    return OrderStatus.ProcessSkipped;
                case EndpointOrderProcessStatus.Processed:
                    return OrderStatus.Processed;
                default:
                    // Any value without a case, such as an undefined integer cast to the enum,
                    // throws rather than producing a status.
                    throw new ArgumentException("Unable to convert provided process status value.", nameof(status));
            }
        }
    }
}
