/*
 * Output form of a ticket; Print is 0, so it is the default.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum TicketForm
    {
        Print,
        Email
    }
}
