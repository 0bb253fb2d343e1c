/*
 * Compares an original list of ticket items with a new one and records one TicketItemDelta per
 * item. New items are paired with their original by Id, and originals left unmatched become
 * deletions. The resulting array is fixed once the constructor finishes. The query members only
 * filter it, while PluIdsQuantityDelta sums its quantity changes per PLU and caches the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Core.Models.Deltas
{
    public class TicketItemsDelta : IEnumerable<TicketItemDelta>
    {
        private PluIdsQuantityDelta pluIdsQuantityDelta;
        private readonly TicketItemDelta[] items;

        private TicketItemsDelta()
        {
            items = Array.Empty<TicketItemDelta>();
        }

        public TicketItemsDelta(TicketItems originalTicketItems, TicketItems ticketItems) : this()
        {
            // A null list counts as empty, so a null original makes every item new, and a null new
            // list makes every original a deletion.
            if (originalTicketItems == null)
                originalTicketItems = new TicketItems();

            if (ticketItems == null)
                ticketItems = new TicketItems();

            // The copy holds the originals not yet matched, and each match is removed from it, so
            // whatever remains after the loop is the set of deleted items.
            var originalTicketItemsCopy = new TicketItems(originalTicketItems);
            var itemsList = new List<TicketItemDelta>();

            // Every original needs an Id because matching goes only by Id.
            if (originalTicketItems.Any(i => i.Id == null))
                throw new ArgumentException("Collection of original ticket items contains ticket item without Id", nameof(originalTicketItems));

            foreach (var newTicketItem in ticketItems)
            {
                TicketItem originalItem = null;
                // A null or zero Id gets a delta with no original, and so does an Id that is not
                // found among the originals.
                if (newTicketItem.Id != null && newTicketItem.Id != 0u)
                {
                    originalItem = originalTicketItems.GetByIdOrDefault(newTicketItem.Id.Value);
                    if (originalItem != null)
                    {
                        originalTicketItemsCopy.Remove(originalItem);
                    }
                }

                var item = new TicketItemDelta(newTicketItem, originalItem);
                itemsList.Add(item);
            }

            // Deletions are appended after all current items. Example: originals with Ids 1 and 2
            // against new items with Ids 1 and 0 give (1 vs 1), then (new, none), then (none, 2).
            foreach (var deletedItem in originalTicketItemsCopy)
            {
                var item = new TicketItemDelta(null, deletedItem);
                itemsList.Add(item);
            }

            items = itemsList.ToArray();
        }

        public TicketItemDelta[] GetNewItems() => items.Where(i => i.IsNew).ToArray();
        public TicketItemDelta[] GetUpdatedItems() => items.Where(i => i.IsUpdated).ToArray();
        public TicketItemDelta[] GetRemovedItems() => items.Where(i => i.IsDeleted).ToArray();

        public bool HasNegativeQuantityChange => items.Any(i => i.QuantityDelta.Amount < 0);
        public bool ContainsQuantityChangeToNegativeValue => items.Any(i => i.IsQuantityChangedToNegativeValue);
        public bool ContainsQuantityChange => items.Any(i => i.IsQuantityChanged);
        public bool ContainsUnallowedQuantityChange => items.Any(i => i.HasUnallowedQuantityChange);
        public bool HasOrderPending => items.Any(i => i.IsOrderPending);
        public bool HasDiscountChange => items.Any(i => i.IsDiscountChanged);

        public bool HasNewItems => items.Any(i => i.IsNew);

        public PluIdsQuantityDelta PluIdsQuantityDelta
        {
            // Built on first read and reused afterwards, and the same instance comes back each
            // time, so any Add or Merge a caller makes on it stays in it.
            get => pluIdsQuantityDelta ?? (pluIdsQuantityDelta = CreatePluIdsQuantityDelta());
        }

        public IEnumerator<TicketItemDelta> GetEnumerator() => items.AsEnumerable().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();


        public static TicketItemsDelta FromDeletedTicket(TicketItems deletedTicketItems) =>
            new TicketItemsDelta(deletedTicketItems, new TicketItems());

        public static TicketItemsDelta FromCreatedTicket(TicketItems createdTicketItems) =>
            new TicketItemsDelta(new TicketItems(), createdTicketItems);

        public static TicketItemsDelta FromUpdatedTicket(TicketItems originalTicketItems, TicketItems newTicketItems) =>
            new TicketItemsDelta(originalTicketItems, newTicketItems);

        private PluIdsQuantityDelta CreatePluIdsQuantityDelta()
        {
            var deltas = new PluIdsQuantityDelta();
            foreach (var item in items)
            {
                // A deleted item has no current instance, so its PLU comes from the original, and
                // anonymous PLUs are left out of the totals.
                var plu = (item.Instance ?? item.OriginalInstance).Plu;
                if (plu.IsAnonymous)
                    continue;

                var pluId = new PluId(plu.Code, plu.StockName);
                var quantityDelta = item.QuantityDelta.Amount;
                var delta = new PluIdQuantityDelta(pluId, quantityDelta);
                // Add sums lines that share a PluId, so two lines with +1 and +2 give one entry of
                // +3.
                deltas.Add(delta);
            }

            return deltas;
        }
    }
}
