/*
 * Translates an endpoint's process status into the order status of the same name, across the seven
 * known values.
 */
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.Extensions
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

        // Any other value, such as an integer cast to the enum or a member with no case here,
        // throws ArgumentException instead of being guessed.
        default:
          throw new ArgumentException("Unable to convert provided process status value.", nameof(status));
      }
    }
  }
}
