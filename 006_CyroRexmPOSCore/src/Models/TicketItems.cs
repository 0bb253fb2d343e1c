/*
 * Keeps a ticket's line items and adds the operations a ticket needs on them: lookup by id,
 * collecting distinct order endpoint names from the items' PLUs, removing zero-quantity lines and
 * merging identical lines. IEditableObject is implemented in two layers: BeginEdit snapshots which
 * items are in the list, and each item's own BeginEdit, CancelEdit and EndEdit handle that item's
 * values. CancelEdit and EndEdit do nothing unless BeginEdit ran first. Equality ignores item
 * order.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel;
    using CyroRex.Collections.Comparers;
    using CyroRex.Collections.Extensions;
    using CyroRex.Common.Extensions;
    using CyroRex.Data;
    using CyroRex.Data.Extensions;
    using CyroRex.mPOS.Core.Extensions;

    public sealed class TicketItems : DomainObjectList<TicketItem>, IDeepCloneable<TicketItems>, IEditableObject
    {
        private static readonly CollectionComparer<TicketItem> ticketItemsComparer = new CollectionComparer<TicketItem>(CollectionOrderComparision.Irrespective);
        private bool isEditing;
        private ICollection<TicketItem> backupData;

        public TicketItems()
            : base()
        {
        }

        public TicketItems(IList<TicketItem> collection)
            : base(collection)
        {
        }

        public TicketItems DeepClone()
        {
            return new TicketItems(this.Items.DeepClone().ToList());
        }

        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }

        public TicketItem GetByIdOrDefault(uint id)
        {
            // SingleOrDefault returns null when no item has the id and throws when two or more
            // items share it.
            return this.SingleOrDefault(i => i.Id == id);
        }

        internal string[] GetOrderEndpointNames()
        {
            // Items with no PLU or no name list are skipped, null or empty names are dropped, and
            // duplicates across items collapse into one, so two items that both name "Bar" yield a
            // single "Bar".
            return this.Where(i => i.Plu?.OrderEndpointNames != null)
                        .SelectMany(ti => ti.Plu.OrderEndpointNames)
                        .Where(endpointName => endpointName.IsNotNullNorEmpty())
                        .Distinct()
                        .ToArray();
        }

        public TicketItem[] RemoveZeroQuantityItems()
        {
            List<TicketItem> _removedItems = new List<TicketItem>();
            // The matches are copied to an array first because removing from the list while
            // enumerating it would throw.
            TicketItem[] _zeroQuantityItems = this.Where(i => i.HasZeroQuantity()).ToArray();

            foreach (TicketItem item in _zeroQuantityItems)
            {
                // Only items that Remove actually took out are reported back to the caller.
                if (this.Remove(item))
                {
                    _removedItems.Add(item);
                }
            }
            
            return _removedItems.ToArray();
        }

        /// <summary>
        /// Builds a new list in which whole-quantity, undiscounted lines with the same PLU, unit
        /// and gross unit price are folded into the first such line. This happens only when the
        /// ticket-level discount rate is zero; otherwise every item is carried over as is. Example:
        /// with rate 0, two lines of one PLU with quantities 2 and 3 become one line of 5. A line
        /// of 1.5 fails the whole-number test, because 1.5 % 1 = 0.5, and stays separate.
        /// </summary>
        public TicketItems Merge(decimal ticketDiscountRate)
        {
            TicketItems _merged_ticketitems = new TicketItems();
            bool _ticket_without_discount = ticketDiscountRate == decimal.Zero;

            foreach (TicketItem _item in this)
            {
                TicketItem _already_merged_ticketitem_with_item = null;

                if (_ticket_without_discount)
                {
                    if (_item.DiscountRate == decimal.Zero && (_item.Quantity.Amount % decimal.One == decimal.Zero))
                    {
                        // Search for existing ticket item
                        _already_merged_ticketitem_with_item = _merged_ticketitems.FirstOrDefault(i => i.DiscountRate == _item.DiscountRate
                                                                                               && i.Quantity.Unit == _item.Quantity.Unit
                                                                                               && i.Plu.Equals(_item.Plu)
                                                                                               && i.UnitPriceBrutto == _item.UnitPriceBrutto);
                    }
                }

                if (_already_merged_ticketitem_with_item == null)
                {
                    // The item instance itself is added, not a copy, so a later Quantity += on it
                    // also changes that item as seen from this list.
                    _merged_ticketitems.Add(_item);
                }
                else
                {
                    _already_merged_ticketitem_with_item.Quantity += _item.Quantity;
                }
            }

            return _merged_ticketitems;
        }

        public void BeginEdit()
        {
            if (this.isEditing)
            {
                return;
            }

            // The backup is a shallow list of the same item instances. It restores which items are
            // present, while each item's own BeginEdit keeps that item's field values.
            List<TicketItem> _tempTicketItems = this.ToList();
            this.isEditing = true;
            this.backupData = _tempTicketItems;
            this.Items.ForEach(i => i.BeginEdit());
        }

        public void CancelEdit()
        {
            if (!this.isEditing)
            {
                return;
            }

            // Membership is put back to the snapshot first, then each restored item rolls back its
            // own edit.
            this.Items.Clear();

            if (this.backupData != null)
            {
                this.Items.AddRange(this.backupData);
            }

            this.Items.ForEach(i => i.CancelEdit());
            this.backupData?.Clear();
            this.isEditing = false;
        }

        public void EndEdit()
        {
            if (!this.isEditing)
            {
                return;
            }

            this.isEditing = false;
            // Dropping the backup and then committing each item makes the current list the
            // accepted state.
            this.backupData = null;
            this.Items.ForEach(i => i.EndEdit());
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as TicketItems);
        }

        public bool Equals(IEnumerable<TicketItem> other)
        {
            return TicketItems.ticketItemsComparer.Equals(this, other);
        }

        public static bool operator ==(TicketItems item1, TicketItems item2)
        {
            if (ReferenceEquals(item1, item2))
            {
                return true;
            }

            if (ReferenceEquals(item1, null) || ReferenceEquals(item2, null))
            {
                return false;
            }

            return item1.Equals(item2);
        }

        public static bool operator !=(TicketItems item1, TicketItems item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Combines the items' hashes one after another by multiply-and-xor, using the 32-bit FNV
        /// prime and offset basis.
        /// </summary>
        public override int GetHashCode()
        {
            const int p = 16777619;
            int hash = unchecked((int)2166136261).GetHashCode();

            foreach (var item in this.ToArray())
            {
                hash = (hash * p) ^ item?.GetHashCode() ?? 0;
            }

            return hash;
        }
    }
}
