/*
 * The income direction of a ticket item, with repayment as its own member; Positive is zero and so
 * the default.
 */
namespace CyroRex.mPOS.Core.Models
{
    public enum TicketItemIncomeType
    {
        Positive    = 0x00,
        Negative    = 0x01,
        Repayment   = 0x02
    }
}
