/*
 * Classifies ticket item types by two rules: which types accept a discount, and which must refer
 * back to an earlier fiscal ticket by its id.
 */
namespace CyroRex.Portos.Core.Models
{
    public static class TicketItemTypeExtensions
    {
        public static bool IsDiscountAllowed(this TicketItemType self)
        {
            switch (self)
            {
                case TicketItemType.Positive:
                case TicketItemType.Advance:
                case TicketItemType.Returned:
                    return true;

                // Any type not listed above gets false.
                default:
                    return false;
            }
        }

        public static bool IsReferenceFiscalTicketIdRequired(this TicketItemType self)
        {
            return self == TicketItemType.Returned || self == TicketItemType.Correction;
        }
    }
}
