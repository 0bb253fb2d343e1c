/*
 * Base exception for order endpoint failures. It derives from AggregateException, so it can carry
 * several inner exceptions, and it can record the endpoint it concerns.
 */
using System;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Orders.Exceptions
{
    public class OrderEndpointException : AggregateException
    {
        /// <summary>
        /// Set only by the constructors that take an endpoint. The message-only constructors leave
        /// it null.
        /// </summary>
        private readonly OrderEndpoint orderEndpoint;

        public OrderEndpointException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The params array lets callers pass any number of causes, including none.
        /// </summary>
        public OrderEndpointException(string message, params Exception[] innerExceptions) : base(message, innerExceptions)
        {
        }

        public OrderEndpointException(OrderEndpoint orderEndpoint, string message)
            : base(message)
        {
            this.orderEndpoint = orderEndpoint;
        }

        public OrderEndpointException(OrderEndpoint orderEndpoint, string message, params Exception[] innerExceptions) : base(message, innerExceptions)
        {
            this.orderEndpoint = orderEndpoint;
        }

        public OrderEndpoint OrderEndpoint
        {
            get
            {
                return this.orderEndpoint;
            }
        }
    }
}
