/*
 * Builds one TicketItemDelta per item from an original and a current item list. A current item
 * whose Id matches an original is paired with it, others get no original, and originals left
 * unmatched get deltas with no current item. Null lists count as empty. The array is fixed once
 * built, and the query methods and flags only filter it. PluIdsQuantityDelta is built on first
 * read and sums quantity changes per PLU.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Core.Models.Deltas
{
    public class TicketItemsDelta : IEnumerable<TicketItemDelta>
    {
        private PluIdsQuantityDelta pluIdsQuantityDelta;
        private readonly TicketItemDelta[] items;

        /// <summary>
        /// Gives an empty array; the public constructor replaces it with the computed deltas.
        /// </summary>
        private TicketItemsDelta()
        {
            this.items = System.Array.Empty<TicketItemDelta>();
        }

        public TicketItemsDelta(TicketItems originalTicketItems, TicketItems ticketItems)
            : this()
        {
            if (originalTicketItems == null) originalTicketItems = new TicketItems();
            if (ticketItems == null) ticketItems = new TicketItems();

            // Separate TicketItems built from the originals; matched items are removed from it, so
            // what remains are the removed items.
            var originalItems = new TicketItems(originalTicketItems);
            var deltaItems = new List<TicketItemDelta>();

            // Matching works by Id, so every original needs one, while current items may lack an
            // Id.
            if (originalTicketItems.Any(i => !i.Id.HasValue))
            {
                throw new System.ArgumentException("Collection of original ticket items contains ticket item without Id", nameof(originalTicketItems));
            }

            foreach (var item in ticketItems)
            {
                TicketItem originalItem = null;

                // Ids that are null or 0 are never matched. Example: current Ids {1, 0, 5} against
                // originals {1, 2} pair 1 with its original, give 0 and 5 no original, and add 2
                // as a removal.
                if (item.Id != null && item.Id != 0)
                {
                    // The lookup goes to the full original list, not the working copy, so two
                    // current items with the same Id both pair with that original.
                    originalItem = originalTicketItems.GetByIdOrDefault(item.Id.Value);

                    if (originalItem != null)
                    {
                        originalItems.Remove(originalItem);
                    }
                }

                var itemDelta = new TicketItemDelta(item, originalItem);
                deltaItems.Add(itemDelta);
            }

            var removedItems = originalItems;

            foreach (var removedItem in removedItems)
            {
                var itemDelta = new TicketItemDelta(null, removedItem);
                deltaItems.Add(itemDelta);
            }

            // Current items come first in their own order, followed by the removed ones.
            this.items = deltaItems.ToArray();
        }

        public TicketItemDelta[] GetNewItems()
        {
            return this.items.Where(i => i.IsNew).ToArray();
        }

        public TicketItemDelta[] GetUpdatedItems()
        {
            return this.items.Where(i => i.IsUpdated).ToArray();
        }

        public TicketItemDelta[] GetRemovedItems()
        {
            return this.items.Where(i => i.IsDeleted).ToArray();
        }

        public bool HasNegativeQuantityChange
        {
            get
            {
                // Any decrease counts, removals included, unlike
                // ContainsQuantityChangeToNegativeValue, which only counts updates crossing below
                // zero.
                return items.Any(i => i.QuantityDelta.Amount < decimal.Zero);
            }
        }

        public bool ContainsQuantityChangeToNegativeValue
        {
            get { return items.Any(i => i.IsQuantityChangedToNegativeValue); }
        }

        public bool ContainsQuantityChange
        {
            get { return items.Any(i => i.IsQuantityChanged); }
        }

        public bool HasOrderPending
        {
            get { return items.Any(i => i.IsOrderPending); }
        }

        public bool HasDiscountChange
        {
            get { return items.Any(i => i.IsDiscountChanged); }
        }

        public bool HasNewItems
        {
            get { return items.Any(i => i.IsNew); }
        }

        public PluIdsQuantityDelta PluIdsQuantityDelta
        {
            get { return pluIdsQuantityDelta ?? (pluIdsQuantityDelta = CreatePluIdsQuantityDelta()); }
        }

        public IEnumerator<TicketItemDelta> GetEnumerator()
        {
            return items.AsEnumerable().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public static TicketItemsDelta FromDeletedTicket(TicketItems deletedTicketItems)
        {
            // Every item of the deleted ticket becomes a removal delta, and all of them need an
            // Id.
            return new TicketItemsDelta(deletedTicketItems, new TicketItems());
        }

        public static TicketItemsDelta FromCreatedTicket(TicketItems createdTicketItems)
        {
            // With no originals, every item, with or without an Id, gets a delta with no original.
            return new TicketItemsDelta(new TicketItems(), createdTicketItems);
        }

        public static TicketItemsDelta FromUpdatedTicket(TicketItems originalTicketItems, TicketItems newTicketItems)
        {
            return new TicketItemsDelta(originalTicketItems, newTicketItems);
        }

        private PluIdsQuantityDelta CreatePluIdsQuantityDelta()
        {
            var pluIdsDelta = new PluIdsQuantityDelta();

            foreach (var item in items)
            {
                // Removals have no current instance, so the original PLU is used. Anonymous PLUs
                // are skipped, and items with the same code and stock collapse into one entry: +2
                // on one item and -1 on a removed one give +1.
                var plu = item.Instance?.Plu ?? item.OriginalInstance.Plu;
                if (!plu.IsAnonymous)
                {
                    var pluId = new PluId(plu.Code, plu.StockName);
                    var quantityDelta = item.QuantityDelta.Amount;
                    var delta = new PluIdQuantityDelta(pluId, quantityDelta);
                    pluIdsDelta.Add(delta);
                }
            }

            return pluIdsDelta;
        }
    }
}
