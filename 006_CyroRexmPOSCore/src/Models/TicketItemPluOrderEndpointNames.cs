/*
 * Holds a read-only list of order endpoint name strings and gives it value semantics: two
 * instances are equal when a shared order-irrespective comparer finds the same names in any order.
 * The hash comes from that same comparer, so hashing agrees with equality. Count and enumeration
 * pass straight through to the wrapped list.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using CyroRex.Collections.Comparers;

    public sealed class TicketItemPluOrderEndpointNames : IReadOnlyCollection<string>
    {
        /// <summary>
        /// Shared by Equals and GetHashCode so that the two always use the same rules.
        /// </summary>
        private static readonly CollectionComparer<string> orderEnpointNamesComparer = new CollectionComparer<string>(CollectionOrderComparision.Irrespective);
        private readonly IReadOnlyCollection<string> items;

        public TicketItemPluOrderEndpointNames()
        {
            this.items = new List<string>();
        }

        public TicketItemPluOrderEndpointNames(IList<string> items)
        {
            // ReadOnlyCollection wraps the given list rather than copying it, so later changes
            // made through the caller's IList show through this instance.
            this.items = new ReadOnlyCollection<string>(items);
        }

        public override bool Equals(object obj)
        {
            // A value of any other type becomes null here and is passed on to the comparer.
            return this.Equals(obj as TicketItemPluOrderEndpointNames);
        }

        public int Count => this.items.Count;

        public bool Equals(IEnumerable<string> other)
        {
            return TicketItemPluOrderEndpointNames.orderEnpointNamesComparer.Equals(this, other);
        }

        public static bool operator ==(TicketItemPluOrderEndpointNames item1, TicketItemPluOrderEndpointNames item2)
        {
            // The same reference, including both null, is equal and exactly one null is unequal;
            // otherwise the order-irrespective comparer decides.
            if (ReferenceEquals(item1, item2))
            {
                return true;
            }

            if (ReferenceEquals(item1, null) || ReferenceEquals(item2, null))
            {
                return false;
            }

            return item1.Equals(item2);
        }

        public static bool operator !=(TicketItemPluOrderEndpointNames item1, TicketItemPluOrderEndpointNames item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            return orderEnpointNamesComparer.GetHashCode(this);
        }

        public IEnumerator<string> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
