/*
 * Wraps a failure thrown while initializing an endpoint's device and keeps it as the inner
 * exception. The message reuses the does-not-exist resource format filled with the endpoint name.
 */
using System;
using CyroRex.Common.Extensions;

namespace CyroRex.mPOS.Orders.Exceptions
{
    public class OrderEndpointInitializationException : OrderEndpointException
    {
        public OrderEndpointInitializationException(
            string orderEndpointName, Exception innerException) 
            : base(
                $"{OrderManagement.Resources.Messages.OrderEnpointDoesNotExistsFormat.FormatWith(orderEndpointName)}", innerException)
        {
        }
    }
}
