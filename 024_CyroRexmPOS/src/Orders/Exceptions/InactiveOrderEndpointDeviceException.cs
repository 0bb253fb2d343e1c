/*
 * Exception for an order endpoint marked inactive. Its message fills the inactive-endpoint
 * resource format with the endpoint object itself.
 */
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Orders.Exceptions
{
    public class InactiveOrderEndpointDeviceException : OrderEndpointException
    {
        public InactiveOrderEndpointDeviceException(OrderEndpoint orderEndpoint)
            : base(orderEndpoint, $"{OrderManagement.Resources.Messages.OrderEndpointIsMarkedAsInactiveFormat.FormatWith(orderEndpoint)}")
        {
        }
    }
}
