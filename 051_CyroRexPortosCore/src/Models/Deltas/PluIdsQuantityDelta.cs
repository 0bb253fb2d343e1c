/*
 * Collects quantity changes per PluId and folds each entry for an already known PluId into that
 * entry's running total, so every PluId appears at most once. Add does the lookup and the summing
 * under a private lock, and Merge replays another collection through Add.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Core.Models.Deltas
{
    public class PluIdsQuantityDelta : IEnumerable<PluIdQuantityDelta>
    {
        private readonly object itemsLock = new object();
        /// <summary>
        /// Add stores the caller's own instances, so a later Add for the same PluId changes that
        /// instance in place. This holds even when the instance also sits in a source collection
        /// passed to Merge.
        /// </summary>
        private readonly IList<PluIdQuantityDelta> items;

        public PluIdsQuantityDelta() : this(new List<PluIdQuantityDelta>()) { }

        public PluIdsQuantityDelta(IList<PluIdQuantityDelta> items)
        {
            this.items = items ?? throw new ArgumentNullException(nameof(items));
        }

        public int Count => items.Count;

        public bool ContainsQuantityChange => items.Any(i => i.QuantityDelta != 0);

        public bool ContainsNegativeQuantityChange => items.Any(i => i.QuantityDelta < 0);

        public void Add(PluIdQuantityDelta delta)
        {
            if (delta == null)
                throw new ArgumentNullException(nameof(delta));

            lock (itemsLock)
            {
                // Example: adding (A, +2) and then (A, -3) leaves one entry for A with -1, which
                // makes ContainsNegativeQuantityChange true.
                var item = items.FirstOrDefault(i => i.PluId == delta.PluId);
                if (item != null)
                {
                    item.QuantityDelta += delta.QuantityDelta;
                }
                else
                {
                    items.Add(delta);
                }
            }
        }

        public void Merge(PluIdsQuantityDelta deltas)
        {
            foreach (var delta in deltas)
            {
                Add(delta);
            }
        }

        public IEnumerator<PluIdQuantityDelta> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
