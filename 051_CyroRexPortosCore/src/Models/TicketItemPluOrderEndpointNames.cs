/*
 * Holds an unordered, read-only set of order endpoint names for a PLU. Equality ignores order: a
 * shared collection comparer with order-irrespective comparison decides it. The hash code sorts
 * the names first so that it agrees with that equality. The type can be enumerated and counted
 * like a read-only collection. DeepClone copies the names into a new list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections.Comparers;
using CyroRex.Collections.Extensions;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
    public sealed class TicketItemPluOrderEndpointNames
        : IEquatable<TicketItemPluOrderEndpointNames>,
          IReadOnlyCollection<string>,
          IDeepCloneable<TicketItemPluOrderEndpointNames>
    {
        /// <summary>
        /// One shared instance serves every equality check. It compares the collections without
        /// regard to element order.
        /// </summary>
        private static readonly CollectionComparer<string> orderEnpointNamesComparer = new CollectionComparer<string>(CollectionOrderComparision.Irrespective);

        private readonly IReadOnlyCollection<string> items;

        /// <summary>
        /// Starts with an empty list, so Count is 0 and enumeration yields nothing.
        /// </summary>
        public TicketItemPluOrderEndpointNames()
        {
            this.items = new List<string>();
        }

        public TicketItemPluOrderEndpointNames(IEnumerable<string> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            // The stored collection comes from ToReadOnlyCollection, so callers only get read
            // access through this type.
            this.items = items.ToReadOnlyCollection();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TicketItemPluOrderEndpointNames);
        }

        public int Count => items.Count;

        public bool Equals(TicketItemPluOrderEndpointNames other)
        {
            return orderEnpointNamesComparer.Equals(this, other);
        }

        /// <summary>
        /// Handles the same reference and null operands before calling the comparer. Both operators
        /// route through here, so null == null is true and null == x is false.
        /// </summary>
        public static bool Equals (TicketItemPluOrderEndpointNames first, TicketItemPluOrderEndpointNames second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            if (first is null || second is null)
            {
                return false;
            }

            return orderEnpointNamesComparer.Equals(first, second);
        }

        public static bool operator == (TicketItemPluOrderEndpointNames first, TicketItemPluOrderEndpointNames second)
        {
            return Equals(first, second);
        }

        public static bool operator != (TicketItemPluOrderEndpointNames first, TicketItemPluOrderEndpointNames second)
        {
            return !(first == second);
        }

        /// <summary>
        /// Sorts the names with ordinal comparison before adding them. For example, ["b","a"] and
        /// ["a","b"] both hash "a" then "b", so two sets that differ only in order hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            HashCode hash = new HashCode();
            
            string[] orderedItems = this.OrderBy(i => i, StringComparer.Ordinal).ToArray();            
            for(var position = 0; position < orderedItems.Length; position++)
            {
                hash.Add(orderedItems[position], StringComparer.Ordinal);
            }
            
            return hash.ToHashCode();
        }

        public IEnumerator<string> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Copies the names into a new list. Strings are immutable, so sharing the string instances
        /// is enough for a deep copy.
        /// </summary>
        public TicketItemPluOrderEndpointNames DeepClone()
        {
            return new TicketItemPluOrderEndpointNames(items.ToList());
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
