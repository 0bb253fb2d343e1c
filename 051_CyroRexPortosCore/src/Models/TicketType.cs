/*
 * Ticket kind; CashRegister is explicitly 0, Invalid is 1 and Invoice is 2.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum TicketType
    {
        CashRegister = 0,
        
        Invalid,
        
        Invoice
    }
}
