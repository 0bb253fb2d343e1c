/*
 * Holds user subscriptions shared between threads, all guarded by one lock on the inner
 * collection. Entries leave either one at a time by user id or all at once, and the removed
 * objects are handed back to the caller rather than disposed here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server.Models
{
    internal class UserSubscriptions : IEnumerable<UserSubscription>
    {
        private readonly ICollection<UserSubscription> items;

        public UserSubscriptions()
        {
            this.items = new Collection<UserSubscription>();
        }

        /// <summary>
        /// Duplicates are allowed, so one user id may hold several entries, and each
        /// TryRemoveFirstWhere call takes out only one of them.
        /// </summary>
        public void Add(UserSubscription item)
        {
            if (item is null) throw new ArgumentNullException(nameof(item));

            lock (items) items.Add(item);
        }

        /// <summary>
        /// Copies then clears under one lock, so an Add from another thread lands either in the
        /// returned list or in the emptied collection and is never lost between the two steps.
        /// </summary>
        public ICollection<UserSubscription> RemoveAll()
        {
            lock (items)
            {
                var removedItems = items.ToList();

                items.Clear();

                return removedItems;
            }
        }

        public bool TryRemoveFirstWhere(string userId, out UserSubscription subscription)
        {
            lock (items)
            {
                var found = FindFirst(userId);

                if (!(found is null))
                {
                    items.Remove(found);
                    subscription = found;

                    return true;
                }
                else
                {
                    subscription = null;

                    return false;
                }
            }
        }

        private UserSubscription FindFirst(string userId)
        {
            // Uses ordinal comparison, so user ids that differ only in case are treated as
            // different users.
            lock (items) return items.FirstOrDefault(i => string.Equals(i.UserId, userId, StringComparison.Ordinal));
        }

        public IEnumerator<UserSubscription> GetEnumerator()
        {
            lock (items) return items.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
