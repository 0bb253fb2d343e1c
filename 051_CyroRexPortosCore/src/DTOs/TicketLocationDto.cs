/*
 * Converts a ticket's table and zone names to and from the TicketLocation model.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class TicketLocationDto
    {
        public string ZoneName { get; set; }

        public string TableName { get; set; }

        public TicketLocation ToModel()
        {
            // The constructor takes the table name first and then the zone name, the reverse of
            // the property order above.
            return new TicketLocation(
                TableName, ZoneName);
        }

        /// <summary>
        /// TicketDto calls this only through IfNotNull, passing the unwrapped location value.
        /// </summary>
        public static TicketLocationDto Create(TicketLocation location)
        {
            return new TicketLocationDto()
            {
                TableName = location.TableName,
                ZoneName = location.ZoneName
            };
        }
    }
}
