/*
 * Holds a single settable string, OrderEndpointName, for preliminary-ticket printing.
 */
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class PrintPreliminaryTicketContext
    {
        public string OrderEndpointName { get; set; }
    }
}
