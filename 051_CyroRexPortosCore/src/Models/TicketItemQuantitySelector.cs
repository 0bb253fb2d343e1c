/*
 * Delegate mapping a ticket item to a nullable Quantity, so it may yield no value.
 */
using CyroRex.Math;

namespace CyroRex.Portos.Core.Models
{
    public delegate Quantity? TicketItemQuantitySelector(TicketItem ticketItem);
}
