/*
 * Kind of ticket line; Positive is 0, so an unset type reads as Positive.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum TicketItemType
    {
        Positive,
        ReturnedContainer,
        Returned,
        Correction,
        Discount,
        Advance,
        Voucher,
        Credit
    }
}
