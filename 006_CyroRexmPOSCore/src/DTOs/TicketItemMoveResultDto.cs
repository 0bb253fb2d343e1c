/*
 * Carries the source and destination ticket models together as one result.
 */
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class TicketItemMoveResultDto
    {
        public Ticket SourceTicket { get; set; }

        public Ticket DestinationTicket { get; set; }
    }
}
