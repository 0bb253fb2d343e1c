/*
 * Compares a ticket with its original version to tell which parts changed and to pick the matching
 * change event. Each Is...Changed property reads both sides null-safely, treating a missing ticket
 * as an empty name, zero discount or null reference. ItemsDelta is computed on first read and
 * cached, and GetTicketChangedEvent chooses the event type from the base class's IsNew, IsUpdated
 * and IsDeleted flags.
 */
using System;
using CyroRex.mPOS.Core.Events;
using CyroRex.mPOS.Core.Models.Security;

namespace CyroRex.mPOS.Core.Models.Deltas
{
    public class TicketDelta : Delta<Ticket>
    {
        private TicketItemsDelta itemsDelta;

        public TicketDelta(Ticket ticket, Ticket originalTicket)
            : base(ticket, originalTicket)
        {
        }

        /// <summary>
        /// Cached after the first read, so later edits to either ticket's items are not reflected.
        /// </summary>
        public TicketItemsDelta ItemsDelta => itemsDelta ?? (itemsDelta = this.GetItemsDelta());

        public bool IsNameChanged
        {
            get
            {
                // A missing ticket and a null name both count as empty, so null versus "" is not a
                // change; names are compared ordinally.
                var originalName = this.OriginalInstance?.Name ?? string.Empty;
                return !string.Equals(this.Instance?.Name ?? string.Empty, originalName);
            }
        }

        public bool IsOriginDeviceNameChanged
        {
            get
            {
                var originalName = this.OriginalInstance?.OriginDeviceName ?? string.Empty;
                return !string.Equals(this.Instance?.OriginDeviceName ?? string.Empty, originalName);
            }
        }

        public bool IsDiscountRateChanged
        {
            get
            {
                // Example: a new ticket with rate 0 reports no discount change, while one with
                // rate 10 does.
                var origRate = this.OriginalInstance?.DiscountRate ?? decimal.Zero;
                var newRate = this.Instance?.DiscountRate ?? decimal.Zero;
                return origRate != newRate;
            }
        }

        public bool IsCustomerChanged
        {
            get
            {
                var originalCustomer = this.OriginalInstance?.Customer;
                // Compared with the customer type's own != operator on the two references.
                return this.Instance?.Customer != originalCustomer;
            }
        }

        public bool IsEmployeeChanged
        {
            get
            {
                var origEmp = this.OriginalInstance?.Employee;
                return this.Instance?.Employee != origEmp;
            }
        }

        /// <summary>
        /// Example: employee changed from A to B gives IsEmployeeChangedFrom(A) true,
        /// IsEmployeeChangedFrom(B) false and IsEmployeeChangedTo(B) true.
        /// </summary>
        public bool IsEmployeeChangedFrom(UserInfo userInfo)
        {
            return this.IsEmployeeChanged &&
                this.OriginalInstance?.Employee == userInfo &&
                this.Instance?.Employee != userInfo;
        }

        public bool IsEmployeeChangedTo(UserInfo userInfo)
        {
            return this.IsEmployeeChanged &&
                this.OriginalInstance?.Employee != userInfo &&
                this.Instance?.Employee == userInfo;
        }

        private TicketItemsDelta GetItemsDelta()
        {
            var originalTicketItems = this.OriginalInstance?.Items;
            var ticketItems = this.Instance?.Items;
            return new TicketItemsDelta(originalTicketItems, ticketItems);
        }

        public TicketChangedEvent GetTicketChangedEvent(Ticket ticket, UserInfoIdentity userInfoIdentity, TicketsUpdateAction updateAction)
        {
            if (userInfoIdentity is null)
                throw new System.ArgumentNullException(nameof(userInfoIdentity));

            // Checked in order new, updated, deleted; if none holds, NotSupportedException is
            // thrown. The created and updated events use the passed ticket rather than Instance.
            if (this.IsNew)
                return new TicketCreatedEvent(ticket, this, userInfoIdentity, updateAction);

            if (this.IsUpdated)
                return new TicketUpdatedEvent(this.OriginalInstance, ticket, this, userInfoIdentity, updateAction);

            if (this.IsDeleted)
                return new TicketDeletedEvent(this.OriginalInstance, this, userInfoIdentity, updateAction);

            throw new NotSupportedException("Cannot retrieve ticket changed event.");
        }
    }
}
