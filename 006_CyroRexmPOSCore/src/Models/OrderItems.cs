/*
 * List of order items with lookup by id, filtering by endpoint and deep cloning. Because it
 * derives from List, callers can still add, remove and reorder items directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Data;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class OrderItems : List<OrderItem>, IDeepCloneable<OrderItems>
    {
        public OrderItems() : base()
        {
        }

        public OrderItems(IEnumerable<OrderItem> collection) : base(collection)
        {
        }

        /// <summary>
        /// Scans the whole list on each call. Exactly one match is required: none throws
        /// ArgumentException, and two or more throw InvalidOperationException. Duplicate ids are
        /// therefore possible in the list but fail here.
        /// </summary>
        public OrderItem Get(uint orderItemId)
        {
            List<OrderItem> items = this.Where(i => i.Id == orderItemId).ToList();

            if (items.Count == 0)
            {
                throw new ArgumentException($"Order item with id '{orderItemId}' was not found.", nameof(orderItemId));
            }

            if (items.Count == 1)
            {
                return items.First();
            }

            throw new InvalidOperationException($"Multiple order items match id '{orderItemId}'.");
        }

        /// <summary>
        /// Lazy: the filter runs each time the result is enumerated. Changing the list during that
        /// enumeration makes List's enumerator throw.
        /// </summary>
        public IEnumerable<OrderItem> GetProcessableItemsByEndpoint(string endpointName)
        {
            return this.Where(i => i.ContainsEndpoint(endpointName) && i.IsProcessableByEndpoint(endpointName));
        }

        /// <summary>
        /// Each item is copied through its own DeepClone. The new list is filled from that sequence
        /// during construction.
        /// </summary>
        public OrderItems DeepClone()
        {
            return new OrderItems(
                this.Select(i => i.DeepClone())  // Due to Select deferred execution the result will be correct.
            );
        }

        object IDeepCloneable.DeepClone()
            => this.DeepClone();
    }
}
