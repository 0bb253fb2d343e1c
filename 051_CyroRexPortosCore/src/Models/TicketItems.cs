/*
 * Holds the line items of a ticket as a domain list. It adds lookup by id, collection of order
 * endpoint names, removal of zero-quantity lines and merging of identical lines. It implements
 * IEditableObject in two layers. It saves the list's membership itself, and asks each item to save
 * and restore its own state through its own BeginEdit, CancelEdit and EndEdit. Equality ignores
 * item order.
 */
using System;
using System.Collections.Generic;
using CyroRex.Collections.Comparers;
using CyroRex.Data;
using CyroRex.Data.Extensions;
using CyroRex.Collections.Extensions;
using System.Linq;
using CyroRex.Portos.Core.Builders;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Common.Extensions;
using System.ComponentModel;

namespace CyroRex.Portos.Core.Models
{
    public sealed class TicketItems 
        : DomainObjectList<TicketItem>, 
        IDeepCloneable<TicketItems>,
        IEditableObject
    {
        /// <summary>
        /// Shared comparer for Equals. It treats two lists as equal regardless of the order of
        /// their items.
        /// </summary>
        static readonly CollectionComparer<TicketItem> ticketItemsComparer =
                    new CollectionComparer<TicketItem>(CollectionOrderComparision.Irrespective);

        /// <summary>
        /// Set by BeginEdit and cleared by CancelEdit or EndEdit. A second BeginEdit while editing
        /// does nothing, so the first snapshot is kept.
        /// </summary>
        bool isEditing;
        /// <summary>
        /// Holds the list of items as it was at BeginEdit. It stores the item references, not
        /// copies of the items.
        /// </summary>
        ICollection<TicketItem> backupData;

       
        public TicketItems(IEnumerable<TicketItem> collection) : base(collection)
        {}

        public TicketItems()
        {}

        public TicketItems DeepClone()
        {
            return new TicketItems(
                Items.DeepClone().ToList()
                );
        }

        object IDeepCloneable.DeepClone() => DeepClone();

        /// <summary>
        /// SingleOrDefault returns null when no item has the id, and throws
        /// InvalidOperationException when more than one item does.
        /// </summary>
        public TicketItem GetByIdOrDefault(uint id)
        {
            return this.SingleOrDefault(i => i.Id == id);
        }

        /// <summary>
        /// Skips items whose Plu or endpoint names are null, flattens the remaining names, and
        /// drops names that fail IsNotNullNorEmpty. Distinct then removes repeats, so two items
        /// sharing "Kitchen" give "Kitchen" once.
        /// </summary>
        internal string[] GetOrderEndpointNames()
        {
            var endpointNames = this
                .Where(i => i.Plu?.OrderEndpointNames != null)
                .SelectMany(ti => ti.Plu.OrderEndpointNames)
                .Where(endpointName => endpointName.IsNotNullNorEmpty())
                .Distinct();
                
            return endpointNames.ToArray();
    
        }

        public TicketItem[] RemoveZeroQuantityItems()
        {
            var removedItems = new List<TicketItem>();

            // Takes a snapshot with ToArray so the loop does not enumerate the list it removes
            // from.
            var zeroQuantityItems = this.Where(i => i.HasZeroQuantity()).ToArray();
            foreach(var item in zeroQuantityItems)
            {
                var isRemoved = Remove(item);
                if(isRemoved)
                {
                    removedItems.Add(item);
                }
            }

            return removedItems.ToArray();
        }
        
        /// <summary>
        /// Builds a new TicketItems and folds items into an earlier matching entry. Folding happens
        /// only when ticketDiscountRate is exactly 0, the item has no discount rate, and its
        /// quantity is a whole number. For example, two Cola lines with quantities 2 and 3, the
        /// same unit and price, and no discounts become one line with quantity 5. A line with 1.5
        /// is added on its own. The new list holds the same item instances as this list, so a
        /// merged quantity is also written onto the first matching item here.
        /// </summary>
        public TicketItems Merge(decimal ticketDiscountRate)
        {
            var itemsToPrint = new TicketItems();
            var regularItems = this;
            var hasTicketDiscount = ticketDiscountRate == 0.0M;
            foreach (var item in regularItems)
            {
                TicketItem itemToUpdate = null;

                if (hasTicketDiscount && item.DiscountRate == 0.0M && (item.Quantity.Amount % 1) == 0)
                {
                    // Matching requires the same discount rate, quantity unit, PLU, unit price
                    // including VAT, reference fiscal ticket, voucher number and item type.
                    itemToUpdate = itemsToPrint
                        .FirstOrDefault
                        (
                            i => i.DiscountRate == item.DiscountRate
                            && i.Quantity.Unit == item.Quantity.Unit
                            && i.Plu.Equals(item.Plu)
                            && i.UnitPriceIncludingVat == item.UnitPriceIncludingVat
                            && i.ReferenceFiscalTicketId == item.ReferenceFiscalTicketId
                            && i.VoucherNumber == item.VoucherNumber
                            && i.Type == item.Type
                        );
                }

                if (itemToUpdate is null)
                {
                    itemsToPrint.Add(item);
                }
                else
                {
                    itemToUpdate.Quantity += item.Quantity;
                }
            }

            return itemsToPrint;
        }

        #region IEditableObject

        public void BeginEdit()
        {
            if(isEditing)
            {
                return;
            }

            // Shallow copy only needed
            var oldData = this.ToList();

            isEditing = true;
            backupData = oldData;

            // Each item saves its own state here, so edits to an item's fields can be undone by
            // its own CancelEdit.
            Items.ForEach(i => i.BeginEdit());
        }

        public void CancelEdit()
        {
            if(!isEditing)
            {
                return;                    
            }

            // Restores the list's membership first and only then cancels each item, so items
            // removed during the edit get their own state back too. The backup is cleared only
            // after it has been copied back into the list.
            Items.Clear();
            if(backupData != null)
            {
                Items.AddRange(backupData);
            }

            Items.ForEach(i => i.CancelEdit());

            if(backupData != null)
            {
                backupData.Clear();
            }

            isEditing = false;
        }

        public void EndEdit()
        {
            if(!isEditing)
            {
                return;
            }

            isEditing = false;
            backupData = null;


            // Confirms the edit on every item currently in the list.
            Items.ForEach(i => i.EndEdit());
        }     

        #endregion

        public override bool Equals(object obj)
        {
            return Equals(obj as TicketItems);
        }

        /// <summary>
        /// Accepts any sequence of TicketItem and compares it with the shared comparer, so item
        /// order does not matter.
        /// </summary>
        public bool Equals(IEnumerable<TicketItem> other)
        {
            return ticketItemsComparer.Equals(this, other);
        }

        public static bool operator ==(TicketItems first, TicketItems second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            if (first is null || second is null)
            {
                return false;
            }

            return first.Equals(second);
        }

        public static bool operator !=(TicketItems first, TicketItems second)
        {
            return !(first == second);
        }

        /// <summary>
        /// Builds the hash from a snapshot array of the current items.
        /// </summary>
        public override int GetHashCode()
        {
            var hashBuilder = new HashCodeBuilder(this.ToArray());

            return hashBuilder.Build();
        }
    }
}
