/*
 * Pairs current zone items with originals by Name and records one ZoneItemDelta per current item,
 * then one per original left unpaired; DeletedTables reports those unpaired originals back. Unlike
 * TicketItemsDelta, the constructor takes the current list first and rejects null lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Core.Models.Deltas
{
    public class ZoneItemsDelta : IEnumerable<ZoneItemDelta>
    {
        private readonly IList<ZoneItemDelta> items;

        private ZoneItemsDelta()
        {
            items = new List<ZoneItemDelta>();
        }

        public ZoneItemsDelta(ZoneItems items, ZoneItems originalItems) : this()
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            if (originalItems == null)
                throw new ArgumentNullException(nameof(originalItems));

            var originalCopyItems = new ZoneItems(originalItems);

            foreach (var item in items)
            {
                // The lookup searches originalItems rather than the copy, so two current items
                // with the same Name both pair with the first original of that Name.
                var originalItem = originalItems.FirstOrDefault(i => i.Name == item.Name);
                if (originalItem != null)
                {
                    originalCopyItems.Remove(originalItem);
                }

                var itemDelta = new ZoneItemDelta(item, originalItem);
                this.items.Add(itemDelta);
            }


            foreach (var removedItem in originalCopyItems)
            {
                var itemDelta = new ZoneItemDelta(null, removedItem);
                this.items.Add(itemDelta);
            }
        }


        public ZoneItem[] DeletedTables => items
                .Where(i => i.IsDeleted)
                .Select(i => i.OriginalInstance)
                .ToArray();


        public IEnumerator<ZoneItemDelta> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
