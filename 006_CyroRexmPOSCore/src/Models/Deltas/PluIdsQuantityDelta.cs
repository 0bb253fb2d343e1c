/*
 * Collection of per-PLU quantity changes in which a change for a PluId already present is summed
 * into the existing entry rather than stored twice. Merge folds another collection in by calling
 * Add for each entry. Add takes a lock, while Count, the Contains checks and enumeration read the
 * list without it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Core.Models.Deltas
{
    public class PluIdsQuantityDelta : IEnumerable<PluIdQuantityDelta>
    {
        private readonly object itemsLock = new object();
        private readonly IList<PluIdQuantityDelta> items;

        public PluIdsQuantityDelta()
            : this(new List<PluIdQuantityDelta>())
        {
        }

        public PluIdsQuantityDelta(IList<PluIdQuantityDelta> items)
        {
            this.items = items ?? throw new System.ArgumentNullException(nameof(items));
        }

        public int Count => this.items.Count;

        public bool ContainsQuantityChange
        {
            get
            {
                // An entry whose summed change is zero stays in the list but does not count as a
                // change.
                return items.Any(i => i.QuantityDelta != decimal.Zero);
            }
        }

        public bool ContainsNegativeQuantityChange
        {
            get
            {
                return items.Any(i => i.QuantityDelta < decimal.Zero);
            }
        }

        public void Add(PluIdQuantityDelta delta)
        {
            if (delta == null)
            {
                throw new System.ArgumentNullException(nameof(delta));
            }

            lock (itemsLock)
            {
                // Example: with +2 stored for a PLU, adding -3 for the same PluId leaves one entry
                // holding -1.
                var existingItem = items.FirstOrDefault(i => i.PluId == delta.PluId);

                if (existingItem != null)
                {
                    // The stored object is changed in place; a delta that Add stored earlier is
                    // the caller's own object, so later sums show up in it too.
                    existingItem.QuantityDelta += delta.QuantityDelta;
                }
                else
                {
                    items.Add(delta);
                }
            }
        }

        public void Merge(PluIdsQuantityDelta deltas)
        {
            foreach (var d in deltas)
            {
                this.Add(d);
            }
        }

        public IEnumerator<PluIdQuantityDelta> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
