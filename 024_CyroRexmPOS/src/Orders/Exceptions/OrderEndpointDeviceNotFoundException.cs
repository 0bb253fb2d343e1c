/*
 * Exception raised when no device exists for an order endpoint. Its message comes from the
 * does-not-exist resource format, or from the caller.
 */
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Orders.Exceptions
{
    public class OrderEndpointDeviceNotFoundException : OrderEndpointException
    {
        public OrderEndpointDeviceNotFoundException(OrderEndpoint orderEndpoint)
            : base(orderEndpoint, $"{OrderManagement.Resources.Messages.OrderEnpointDoesNotExistsFormat.FormatWith(orderEndpoint.Name)}")
        {
        }

        /// <summary>
        /// Used when only the name is known, so OrderEndpoint stays null.
        /// </summary>
        public OrderEndpointDeviceNotFoundException(string orderEndpointName)
            : base($"{OrderManagement.Resources.Messages.OrderEnpointDoesNotExistsFormat.FormatWith(orderEndpointName)}")
        {
        }

        public OrderEndpointDeviceNotFoundException(OrderEndpoint orderEndpoint, string message) : base(orderEndpoint, message)
        {
        }
    }
}
