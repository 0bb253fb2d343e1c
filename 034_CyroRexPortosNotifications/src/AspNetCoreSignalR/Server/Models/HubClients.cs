/*
 * Keeps a set of connected hub clients shared between threads, with at most one client per pair of
 * user id and identity. Every member locks the same inner collection, so Add checks and inserts as
 * one step. Enumeration walks a copy taken under the lock, so callers may add or remove clients
 * while iterating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using CyroRex.mPOS.Core.Models.Security;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server.Models
{
    /// <summary>
    /// Facility for maintaining a separation between the hub and multiple hub instances at once
    /// </summary>
    internal class HubClients : IEnumerable<HubClient>
    {
        private readonly ICollection<HubClient> items;

        public HubClients()
        {
            this.items = new Collection<HubClient>();
        }

        public int Count
        {
            get
            {
                lock (items) return items.Count;
            }
        }

        /// <summary>
        /// Returns false instead of adding when a client with the same UserId and an Identity equal
        /// under the == operator is already held. The nested lock taken by Find is allowed because
        /// a thread may re-enter a lock it already holds.
        /// </summary>
        public bool Add(HubClient item)
        {
            if (item is null) throw new ArgumentNullException(nameof(item));

            lock (items)
            {
                var existing = Find(item.UserId, item.Identity);

                if (existing is null)
                {
                    items.Add(item);

                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public HubClient Find(string userId, UserIdentity identity)
        {
            lock (items)
            {
                return items.FirstOrDefault(i => i.UserId == userId && i.Identity == identity);
            }
        }

        /// <summary>
        /// Matches on UserId alone, ignoring Identity, and returns the first such client in
        /// insertion order, or null when none matches.
        /// </summary>
        public HubClient FindByConnectionId(string userId)
        {
            lock (items)
            {
                return items.FirstOrDefault(i => i.UserId == userId);
            }
        }

        public void Clear()
        {
            lock (items) items.Clear();
        }

        public bool Contains(HubClient item)
        {
            lock (items) return items.Contains(item);
        }

        public bool Remove(HubClient item)
        {
            lock (items) return items.Remove(item);
        }

        public IEnumerator<HubClient> GetEnumerator()
        {
            lock (items) return items.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
