/*
 * Defines ticket change events on top of ResourceChangedEvent<Ticket>. An abstract base adds a
 * required TicketDelta and a TicketsUpdateAction, and three sealed subclasses fix the action to
 * Created, Deleted or Updated. Every constructor here goes through the three-argument base
 * constructor, so each event needs a non-null user identity. The update event also keeps the
 * ticket as it was before the change.
 */
using System;

using CyroRex.mPOS.Core.Helpers;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Deltas;
using CyroRex.mPOS.Core.Models.Security;

namespace CyroRex.mPOS.Core.Events
{
    public abstract class TicketChangedEvent : ResourceChangedEvent<Ticket>
    {
        /// <summary>
        /// The chain checks the ticket and then the user in the base before the delta is checked
        /// here, so a call with several nulls reports the ticket first.
        /// </summary>
        public TicketChangedEvent(
                ResourceChangeAction action,
                Ticket ticket,
                UserInfoIdentity userInfoIdentity,
                TicketDelta ticketDelta,
                TicketsUpdateAction ticketUpdateAction)
            : base(action, ticket, userInfoIdentity)
        {
            this.TicketDelta = ticketDelta ?? throw new ArgumentNullException(nameof(ticketDelta));
            this.TicketUpdateAction = ticketUpdateAction;
        }

        /// <summary>
        /// Gets the <see cref="TicketDelta"/> of calculated updated ticket.
        /// </summary>
        public TicketDelta TicketDelta { get; }

        public TicketsUpdateAction TicketUpdateAction { get; }
    }

    public sealed class TicketCreatedEvent : TicketChangedEvent
    {
        /// <summary>
        /// These parameters take the delta before the user identity, which is the reverse of the
        /// base constructor's order.
        /// </summary>
        public TicketCreatedEvent(
                Ticket ticket,
                TicketDelta ticketDelta,
                UserInfoIdentity userInfoIdentity,
                TicketsUpdateAction updateAction)
            : base(ResourceChangeAction.Created, ticket, userInfoIdentity, ticketDelta, updateAction) { }
    }

    public sealed class TicketDeletedEvent : TicketChangedEvent
    {
        public TicketDeletedEvent(
                Ticket ticket,
                TicketDelta ticketDelta,
                UserInfoIdentity userInfoIdentity,
                TicketsUpdateAction updateAction)
            : base(ResourceChangeAction.Deleted, ticket, userInfoIdentity, ticketDelta, updateAction) { }
    }

    public sealed class TicketUpdatedEvent : TicketChangedEvent
    {
        /// <summary>
        /// The ticket after the change becomes Resource. The ticket before the change is stored
        /// separately and must not be null.
        /// </summary>
        public TicketUpdatedEvent(Ticket originalTicket,
                Ticket ticket,
                TicketDelta ticketDelta,
                UserInfoIdentity userInfoIdentity,
                TicketsUpdateAction updateAction)
            : base(ResourceChangeAction.Updated, ticket, userInfoIdentity, ticketDelta, updateAction)
        {
            this.OriginalTicket = originalTicket ?? throw new ArgumentNullException(nameof(originalTicket));
        }

        /// <summary>
        /// Gets the original ticket.
        /// </summary>
        public Ticket OriginalTicket { get; }
    }
}
