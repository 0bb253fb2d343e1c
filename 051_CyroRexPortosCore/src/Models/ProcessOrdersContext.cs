/*
 * Holds an optional, settable list of ticket ids, null until assigned.
 */
namespace CyroRex.Portos.Core.Models
{
    using System.Collections.Generic;

    public class ProcessOrdersContext
    {
        public IList<string>? TicketIds { get; set; }
    }
}
