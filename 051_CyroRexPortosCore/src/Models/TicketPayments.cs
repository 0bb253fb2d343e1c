/*
 * Holds the payments on a ticket as a list of TicketPayment values, with IEditableObject support.
 * BeginEdit saves an array of the current payments. CancelEdit puts that array back, and EndEdit
 * discards it. Equality and hashing both use one shared comparer that ignores order, so the two
 * stay consistent.
 */
using CyroRex.Collections.Comparers;
using CyroRex.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CyroRex.Portos.Core.Models
{
    public sealed class TicketPayments 
        : List<TicketPayment>, 
        IDeepCloneable<TicketPayments>,
        IEditableObject
    {
        /// <summary>
        /// Used by both Equals and GetHashCode, so lists that are equal regardless of order also
        /// hash the same.
        /// </summary>
        private static readonly CollectionComparer<TicketPayment> ticketPaymentsComparer =
                            new CollectionComparer<TicketPayment>(CollectionOrderComparision.Irrespective);

        bool isEditing;
        /// <summary>
        /// Set by BeginEdit. It is restored by CancelEdit and set to null by EndEdit.
        /// </summary>
        TicketPayment[] backupData;
       
        public TicketPayments()
        {
        }

        public TicketPayments(IEnumerable<TicketPayment> items)
            : base(items)
        {
        }

        /// <summary>
        /// TicketPayment is a struct, so ToList copies each payment value into the new list.
        /// </summary>
        public TicketPayments DeepClone()
        {
            return new TicketPayments(this.ToList());
        }

        object IDeepCloneable.DeepClone() => DeepClone();

        #region IEditableObject

        public void BeginEdit()
        {
            // A nested BeginEdit is ignored, so the first snapshot stays the one CancelEdit
            // restores.
            if(isEditing)
            {
                return;
            }

            // Shallow copy only needed
            var oldData = this.DeepClone().ToArray();

            isEditing = true;
            backupData = oldData;
        }

        public void CancelEdit()
        {
            if(!isEditing)
            {
                return;                    
            }

            isEditing = false;

            // Replaces the current contents with the saved payments. Payments added during the
            // edit are dropped, and removed ones come back.
            Clear();
            if(backupData != null)
            {
                AddRange(backupData);
            }
        }

        public void EndEdit()
        {
            if(!isEditing)
            {
                return;
            }

            isEditing = false;
            backupData = null;
        }
        #endregion

        /// <summary>
        /// Accepts any sequence of TicketPayment, not only TicketPayments, and compares it without
        /// regard to order.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is IEnumerable<TicketPayment> items && 
                        Equals(items);
        }

        public bool Equals(IEnumerable<TicketPayment> other)
        {
            return ticketPaymentsComparer.Equals(this, other);
        }

        public static bool operator ==(TicketPayments item1, TicketPayments item2)
        {
            if (ReferenceEquals(item1, item2))
            {
                return true;
            }

            if (item1 is null || item2 is null)
            {
                return false;
            }

            return item1.Equals(item2);
        }

        public static bool operator !=(TicketPayments item1, TicketPayments item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            return ticketPaymentsComparer.GetHashCode(this);
        }
    }

}
