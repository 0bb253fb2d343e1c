/*
 * Specializes resource change events for tickets, adding a ticket delta and a tickets update
 * action. Three sealed subclasses fix the change action to created, deleted or updated, so callers
 * pick the event type instead of passing an action. The updated event also keeps the ticket as it
 * was before the change.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Deltas;
using CyroRex.Portos.Core.Models.Security;
using System;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Events
{
  public abstract class TicketChangedEvent : ResourceChangedEvent<Ticket>
  {
    /// <summary>
    /// Both the ticket (checked by the base) and the delta must be non-null, or
    /// ArgumentNullException is thrown.
    /// </summary>
    public TicketChangedEvent(ResourceChangeAction action, Ticket ticket, UserInfoIdentity userInfoIdentity, TicketDelta ticketDelta, TicketsUpdateAction ticketUpdateAction)
      : base(action, ticket, userInfoIdentity)
    {
      this.TicketDelta = ticketDelta ?? throw new ArgumentNullException(nameof(ticketDelta));
      this.TicketUpdateAction = ticketUpdateAction;
    }

    public TicketDelta TicketDelta { get; }
    public TicketsUpdateAction TicketUpdateAction { get; }
  }

  public sealed class TicketCreatedEvent : TicketChangedEvent
  {
    /// <summary>
    /// Subclass parameters run ticket, delta, user, update action, whereas the base takes the user
    /// before the delta, so the arguments are reordered when they are forwarded.
    /// </summary>
    public TicketCreatedEvent(Ticket ticket, TicketDelta ticketDelta, UserInfoIdentity userInfoIdentity, TicketsUpdateAction updateAction)
      : base(ResourceChangeAction.Created, ticket, userInfoIdentity, ticketDelta, updateAction)
    {
    }
  }

  public sealed class TicketDeletedEvent : TicketChangedEvent
  {
    public TicketDeletedEvent(Ticket ticket, TicketDelta ticketDelta, UserInfoIdentity userInfoIdentity, TicketsUpdateAction updateAction)
      : base(ResourceChangeAction.Deleted, ticket, userInfoIdentity, ticketDelta, updateAction)
    {
    }
  }

  public sealed class TicketUpdatedEvent : TicketChangedEvent
  {
    public TicketUpdatedEvent(Ticket originalTicket, Ticket ticket, TicketDelta ticketDelta, UserInfoIdentity userInfoIdentity, TicketsUpdateAction updateAction)
      : base(ResourceChangeAction.Updated, ticket, userInfoIdentity, ticketDelta, updateAction)
    {
      this.OriginalTicket = originalTicket ?? throw new ArgumentNullException(nameof(originalTicket));
    }

    public Ticket OriginalTicket { get; }
  }
}
