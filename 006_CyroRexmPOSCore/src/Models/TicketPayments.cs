/*
 * Observable list of a ticket's payments, with order-insensitive value equality and transactional
 * editing through IEditableObject. BeginEdit saves an array copy of the current payments,
 * CancelEdit clears the list and re-adds that copy, and EndEdit discards it. Each call does
 * nothing unless the expected edit state holds, so a second BeginEdit keeps the first snapshot.
 * Because TicketPayment is a struct, the copies hold their own values rather than references to
 * shared payment objects.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using CyroRex.Collections.Comparers;
    using CyroRex.Collections.ObjectModel;
    using CyroRex.Data;

    public sealed class TicketPayments : AsyncObservableCollection<TicketPayment>, IDeepCloneable<TicketPayments>, IEditableObject
    {
        private static readonly CollectionComparer<TicketPayment> ticketPaymentsComparer = new CollectionComparer<TicketPayment>(CollectionOrderComparision.Irrespective);
        private bool isEditing;
        private TicketPayment[] backupData;

        public TicketPayments()
            : base()
        {
        }

        public TicketPayments(IList<TicketPayment> items)
            : base(items)
        {
        }

        protected override void InsertItem(int index, TicketPayment item)
        {
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, TicketPayment item)
        {
            base.SetItem(index, item);
        }

        public TicketPayments DeepClone()
        {
            // ToList copies each TicketPayment struct value into the new list.
            return new TicketPayments(this.ToList());
        }

        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }

        public void BeginEdit()
        {
            if (this.isEditing)
            {
                return;
            }

            // Snapshot of the payments as they stand now; CancelEdit restores this sequence.
            TicketPayment[] _tempTicketPayments = this.DeepClone().ToArray();
            this.isEditing = true;
            this.backupData = _tempTicketPayments;
        }

        public void CancelEdit()
        {
            if (!this.isEditing)
            {
                return;
            }

            this.isEditing = false;
            // The whole list is replaced by the snapshot, so payments added during the edit are
            // dropped and removed ones come back.
            this.Clear();
            this.AddRange(this.backupData);
        }

        public void EndEdit()
        {
            if (!this.isEditing)
            {
                return;
            }

            this.isEditing = false;
            this.backupData = null;
        }

        public override bool Equals(object obj)
        {
            // Any IEnumerable<TicketPayment> can compare equal here, not only TicketPayments, so a
            // plain List holding the same payments in another order matches.
            return this.Equals(obj as IEnumerable<TicketPayment>);
        }

        public bool Equals(IEnumerable<TicketPayment> other)
        {
            return TicketPayments.ticketPaymentsComparer.Equals(this, other);
        }

        public static bool operator ==(TicketPayments item1, TicketPayments item2)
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

        public static bool operator !=(TicketPayments item1, TicketPayments item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // The hash comes from the same order-irrespective comparer as Equals, so reordered
            // lists produce the same hash.
            return ticketPaymentsComparer.GetHashCode(this);
        }
    }
}
