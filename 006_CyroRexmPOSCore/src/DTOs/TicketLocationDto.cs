/*
 * Carries a ticket's zone and table names and maps them to and from TicketLocation.
 */
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class TicketLocationDto
    {
        public string ZoneName { get; set; }

        public string TableName { get; set; }

        public TicketLocation ToModel()
        {
            // The constructor takes the table name first and the zone name second, the reverse of
            // the property order here.
            return new TicketLocation(TableName, ZoneName);
        }

        public static TicketLocationDto Create(TicketLocation location)
        {
            return new TicketLocationDto()
            {
                TableName = location.TableName,
                ZoneName = location.ZoneName,
            };
        }
    }
}
