/*
 * Holds the source and destination tickets after an item move, as domain models rather than DTOs.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class TicketItemMoveResultDto
    {
        public Ticket SourceTicket { get; set; }
        public Ticket DestinationTicket { get; set; }
    }
}
