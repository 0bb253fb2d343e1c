/*
 * Ticket state; Open is 0, so a ticket is Open until it is set to Closed.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum TicketStatus
    {
        Open,
        Closed
    }
}
