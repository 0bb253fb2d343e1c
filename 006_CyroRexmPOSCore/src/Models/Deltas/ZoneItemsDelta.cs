/*
 * Matches current zone items to originals by Name, creating one delta per current item with its
 * original or none, then a delta with no current item for each original left unmatched. Unlike the
 * ticket item comparison, both lists are required, and null throws ArgumentNullException.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Core.Models.Deltas
{
    public class ZoneItemsDelta : IEnumerable<ZoneItemDelta>
    {
        private readonly IList<ZoneItemDelta> items;

        private ZoneItemsDelta()
        {
            this.items = new List<ZoneItemDelta>();
        }

        public ZoneItemsDelta(ZoneItems items, ZoneItems originalItems)
            : this()
        {
            if (items == null)
                throw new System.ArgumentNullException(nameof(items));

            if (originalItems == null)
                throw new System.ArgumentNullException(nameof(originalItems));

            var originalCopyItems = new ZoneItems(originalItems);

            foreach (var item in items)
            {
                // Name is compared with ==, which is ordinal. Example: current {T1, T3} against
                // originals {T1, T2} pairs T1, gives T3 no original, and adds T2 as removed;
                // duplicate names all pair with the first original match.
                var originalItem = originalItems.FirstOrDefault(i => i.Name == item.Name);
                if (originalItem != null)
                {
                    originalCopyItems.Remove(originalItem);
                }

                var tableDelta = new ZoneItemDelta(item, originalItem);
                this.items.Add(tableDelta);
            }

            var removedItems = originalCopyItems;

            foreach (var removedItem in removedItems)
            {
                var tableDelta = new ZoneItemDelta(null, removedItem);
                this.items.Add(tableDelta);
            }
        }

        /// <summary>
        /// Returns the original items of the deltas the base class flags as deleted.
        /// </summary>
        public ZoneItem[] DeletedTables => this.items.Where(i => i.IsDeleted).Select(i => i.OriginalInstance).ToArray();

        public IEnumerator<ZoneItemDelta> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
