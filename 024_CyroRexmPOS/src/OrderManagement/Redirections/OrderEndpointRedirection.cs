/*
 * Holds one redirection rule: a switch, a filter deciding which orders it applies to, and a lookup
 * from origin endpoint name to destination. The service calls IsApplicable to pick the rules for
 * an order, and the context then calls TryGetRedirectedOrderEndpointName for each endpoint. Items
 * are copied into a new dictionary behind a read-only wrapper, so the mapping cannot change after
 * construction.
 */
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CyroRex.mPOS.OrderManagement.Redirections
{
    internal sealed class OrderEndpointRedirection
    {
        private readonly IReadOnlyDictionary<string, string> items;

        public OrderEndpointRedirection(bool isActive, OrderEndpointRedirectionFilter filter, IList<OrderEndpointRedirectionItem> items)
        {
            IsActive = isActive;
            Filter = filter ?? throw new ArgumentNullException(nameof(filter));

            this.items = CreateItems(items);
        }

        public bool IsActive { get; }

        public OrderEndpointRedirectionFilter Filter { get; }
        
        public bool IsApplicable(Order order)
        {
            return IsActive && Filter.IsPassing(order);
        }

        public bool TryGetRedirectedOrderEndpointName(string orderEndpointName, out string newEndpointName)
        {
            // The out value has to be assigned before the &&, because TryGetValue is skipped when
            // IsActive is false.
            newEndpointName = null;

            // An inactive rule never redirects. A null name makes TryGetValue throw
            // ArgumentNullException.
            return IsActive && items.TryGetValue(orderEndpointName, out newEndpointName);
        }

        private static IReadOnlyDictionary<string, string> CreateItems(IList<OrderEndpointRedirectionItem> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            if (items.Count == 0)
            {
                throw new InvalidOperationException("At least one redirection item is expected.");
            }

            // Duplicates are rejected before the dictionary is built, because the indexer
            // assignment below would silently keep the last one. For example, items A→B and A→C
            // throw and name A.
            var itemsWithMultipleOriginalEndpoints = items
                .GroupBy(i => i.OriginEndpointName)
                .FirstOrDefault(g => g.Count() > 1);

            if (itemsWithMultipleOriginalEndpoints != null)
            {
                throw new InvalidOperationException($"More than one redirection item have specified same origin endpoint name ({itemsWithMultipleOriginalEndpoints.Key}).");
            }

            var dictionaryItems = new Dictionary<string, string>();

            foreach (var item in items)
            {
                dictionaryItems[item.OriginEndpointName] = item.DestinationEndpointName;
            }

            return new ReadOnlyDictionary<string, string>(dictionaryItems);
        }
    }
}
