/*
 * How a ticket is issued; Print is zero and so the default.
 */
namespace CyroRex.mPOS.Core.Models
{
    public enum TicketForm
    {
        Print = 0x00,
        Email = 0x01
    }
}
