/*
 * Remembers gift-card sale order ids under a lock, so only the first TryAdd for an id returns
 * true. Once more than Capacity ids are queued, the oldest are dropped and can be added again.
 */
using System.Collections.Generic;

namespace WellaLio.API.Shopify
{
    internal sealed class GiftCardSaleConfirmationRegistry : IGiftCardSaleConfirmationRegistry
    {
        internal const int Capacity = 1000;

        private readonly object _lock = new();
        private readonly HashSet<long> _orderIds = new();
        private readonly Queue<long> _order = new();

        public bool TryAdd(long orderId)
        {
            lock (_lock)
            {
                if (!_orderIds.Add(orderId))
                    return false;

                _order.Enqueue(orderId);

                // Remove clears only the set and leaves the queue entry, so a later TryAdd for
                // that id succeeds again.
                while (_order.Count > Capacity)
                    _orderIds.Remove(_order.Dequeue());

                return true;
            }
        }

        public void Remove(long orderId)
        {
            lock (_lock)
            {
                _orderIds.Remove(orderId);
            }
        }
    }
}
