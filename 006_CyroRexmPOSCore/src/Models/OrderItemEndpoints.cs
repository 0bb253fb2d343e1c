/*
 * Holds the endpoints one order item is routed to and finds them by name. Create builds one new
 * endpoint for each distinct name, and DeepClone clones each endpoint along with its history.
 */
using CyroRex.Data;
using System;
using System.Collections.Generic;
using System.Linq;

using static CyroRex.Common.Extensions.StringExtensions;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class OrderItemEndpoints : List<OrderItemEndpoint>, IDeepCloneable<OrderItemEndpoints>
    {
        public OrderItemEndpoints()
        {
        }

        public OrderItemEndpoints(IEnumerable<OrderItemEndpoint> collection) : base(collection)
        {
        }

        public OrderItemEndpoint GetByName(string orderEndpointName)
        {
            // Exactly one match is needed. None throws ArgumentException, and two or more throw
            // InvalidOperationException, which cannot happen for a list as Create returns it.
            var orderItems = this.Where(i => i.Name == orderEndpointName).ToList();

            if (orderItems.Count == 0)
            {
                throw new ArgumentException("Order item with id '{0}' was not found.".FormatWith(orderEndpointName), "orderItemId");
            }
            else if (orderItems.Count == 1)
            {
                return orderItems.First();
            }
            else
            {
                throw new InvalidOperationException("Multiple order items match id '{0}'.".FormatWith(orderEndpointName));
            }
        }

        #region IDeepCloneable<OrderItemEndpoints> Members

        public OrderItemEndpoints DeepClone()
        {
            return new OrderItemEndpoints(this.Select(i => i.DeepClone()));
        }

        #region IDeepCloneable Members

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        #endregion

        #endregion

        public static OrderItemEndpoints Create(IEnumerable<string> orderEndpointNames)
        {
            // Distinct uses ordinal string equality, so the names Bar, Kitchen, Bar give two
            // endpoints while bar and Bar stay separate. Every endpoint starts with an empty
            // history.
            return new OrderItemEndpoints(orderEndpointNames.Distinct().Select(i => new OrderItemEndpoint(i)));
        }
    }
}
