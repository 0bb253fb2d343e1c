/*
 * Filter accepts only orders whose ticket Id is in TicketIds; a null order, ticket or list rejects
 * the order.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System.Collections.Generic;

    public class ProcessOrdersContext
    {
        public IList<string> TicketIds { get; set; }

        public bool Filter(Order o)
        {
            return o?.Ticket != null && (TicketIds?.Contains(o.Ticket.Id) == true);
        }
    }
}
