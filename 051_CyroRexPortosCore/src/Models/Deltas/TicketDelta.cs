/*
 * Compares a ticket with its original, field by field, and treats a missing ticket on either side
 * as one whose fields are empty or null. Each Is…Changed method reads the same property from
 * OriginalInstance and Instance with null-conditional access, so when one side is missing, only
 * the fields that hold a value on the other side report a change. The item-level comparison is
 * built on first access and then kept. GetTicketChangedEvent chooses a created, updated or deleted
 * event from the base class flags.
 */
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Models.Security;
using System;

namespace CyroRex.Portos.Core.Models.Deltas
{
    public class TicketDelta : Delta<Ticket>
    {
        /// <summary>
        /// Stays null until ItemsDelta is first read and is then reused.
        /// </summary>
        private TicketItemsDelta itemsDelta;

        public TicketDelta(Ticket ticket, Ticket originalTicket)
            : base(ticket, originalTicket)
        {
        }

        /// <summary>
        /// The first read builds the items delta from the items as they are at that moment, and
        /// every later read returns that same object.
        /// </summary>
        public TicketItemsDelta ItemsDelta => itemsDelta ?? (itemsDelta = CreateItemsDelta());

        public bool IsCustomerChanged()
        {
            CustomerInfo oldValue = OriginalInstance?.Customer;

            // The static two-argument Equals is called here, so a null customer on either side
            // does not need to be dereferenced to make the call.
            return !CustomerInfo.Equals(Instance?.Customer, oldValue);
        }

        public bool IsCloseDateChanged()
        {
            DateTime? oldValue = OriginalInstance?.CloseDate;

            return Instance?.CloseDate != oldValue;
        }

        public bool IsCurrencyLabelChanged()
        {
            // Null and empty labels both become "", so a change from null to "" does not count as
            // a change.
            string oldValue = OriginalInstance?.CurrencyLabel ?? "";

            return !string.Equals(Instance?.CurrencyLabel ?? "", oldValue);
        }

        public bool IsDiscountRateChanged()
        {
            // A null discount rate counts as zero, so a change from null to a rate of 0 reports no
            // change.
            decimal oldValue = OriginalInstance?.DiscountRate is DiscountRate oldRate ? (decimal)oldRate : decimal.Zero;
            decimal newValue = Instance?.DiscountRate is DiscountRate newRate ? (decimal)newRate : decimal.Zero;

            return oldValue != newValue;
        }

        public bool IsEmployeeChanged()
        {
            UserInfo oldValue = OriginalInstance?.Employee;

            // != uses reference equality unless UserInfo overloads the operator.
            return Instance?.Employee != oldValue;
        }

        public bool IsInvoiceNumberChanged()
        {
            string oldValue = OriginalInstance?.InvoiceNumber ?? "";

            return !string.Equals(Instance?.InvoiceNumber ?? "", oldValue);
        }

        public bool IsIsParagonChanged()
        {
            bool? oldValue = OriginalInstance?.IsParagon;

            // This is a lifted nullable comparison, so a change from null to false does count as a
            // change.
            return Instance?.IsParagon != oldValue;
        }

        /// <summary>
        /// A missing ticket, as in a new or deleted one, counts as a ticket without an employee.
        /// </summary>
        public bool IsEmployeeChangedFrom(UserInfo userInfo)
            => IsEmployeeChanged()
            && OriginalInstance?.Employee == userInfo
            && Instance?.Employee != userInfo;

        /// <summary>
        /// Mirror of IsEmployeeChangedFrom. For example, a new ticket with no original that is
        /// assigned to userInfo returns true.
        /// </summary>
        public bool IsEmployeeChangedTo(UserInfo userInfo)
            => IsEmployeeChanged()
            && OriginalInstance?.Employee != userInfo
            && Instance?.Employee == userInfo;

        public bool IsIssueDateChanged()
        {
            DateTime? oldValue = OriginalInstance?.IssueDate;

            return Instance?.IssueDate != oldValue;
        }

        public bool IsLocationChanged()
        {
            TicketLocation? oldValue = OriginalInstance?.Location;

            return Instance?.Location != oldValue;
        }

        public bool IsNameChanged()
        {
            string oldValue = OriginalInstance?.Name ?? string.Empty;

            return !string.Equals(Instance?.Name ?? string.Empty, oldValue);
        }

        public bool IsOpenDateChanged()
        {
            DateTime? oldValue = OriginalInstance?.OpenDate;

            return Instance?.OpenDate != oldValue;
        }

        public bool IsOriginDeviceNameChanged()
        {
            string oldValue = OriginalInstance?.OriginDeviceName ?? "";

            return !string.Equals(Instance?.OriginDeviceName ?? "", oldValue);
        }

        public bool IsParagonNumberChanged()
        {
            uint? oldValue = OriginalInstance?.ParagonNumber;

            return Instance?.ParagonNumber != oldValue;
        }

        public bool IsPurchaseTypeChanged()
        {
            PurchaseType? oldValue = OriginalInstance?.PurchaseType;

            return Instance?.PurchaseType != oldValue;
        }

        public bool IsStateChanged()
        {
            TicketStatus? oldValue = OriginalInstance?.State;

            return Instance?.State != oldValue;
        }

        public bool IsTypeChanged()
        {
            TicketType? oldValue = OriginalInstance?.Type;

            return Instance?.Type != oldValue;
        }

        /// <summary>
        /// Created and updated events receive the ticket argument as the new ticket, not Instance.
        /// If none of the three flags is set, the method throws NotSupportedException.
        /// </summary>
        public TicketChangedEvent GetTicketChangedEvent(
            Ticket ticket,
            UserInfoIdentity userInfoIdentity,
            TicketsUpdateAction updateAction)
        {
            if (userInfoIdentity is null)
            {
                throw new ArgumentNullException(nameof(userInfoIdentity));
            }

            // The flags are checked in the order new, updated, deleted, and the first one that is
            // true decides the event type.
            if (IsNew)
            {
                return new TicketCreatedEvent(ticket, this, userInfoIdentity, updateAction);
            }

            if (IsUpdated)
            {
                return new TicketUpdatedEvent(OriginalInstance, ticket, this, userInfoIdentity, updateAction);
            }

            if (IsDeleted)
            {
                // A deleted event receives only the original ticket.
                return new TicketDeletedEvent(OriginalInstance, this, userInfoIdentity, updateAction);
            }

            throw new NotSupportedException("Cannot retrieve ticket changed event.");
        }

        /// <summary>
        /// When either side is missing, a null collection is passed for that side.
        /// </summary>
        private TicketItemsDelta CreateItemsDelta()
        {
            TicketItems oldValue = OriginalInstance?.Items;
            TicketItems newValue = Instance?.Items;

            return new TicketItemsDelta(oldValue, newValue);
        }
    }
}
