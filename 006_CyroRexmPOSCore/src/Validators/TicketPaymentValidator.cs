/*
 * Validates a ticket payment: its amount must be non-zero, and its payment type is checked by
 * TicketPaymentTypeInfoValidator.
 */
namespace CyroRex.mPOS.Core.Validators;

using CyroRex.mPOS.Core.Models;

public sealed class TicketPaymentValidator : BaseFluentValidator<TicketPayment>
{
    public TicketPaymentValidator()
    {
        RuleFor(m => m.Amount).SetValidator(new NonZeroMoneyInfoPropertyValidator());
        RuleFor(tp => tp.PaymentType).SetValidator(new TicketPaymentTypeInfoValidator());
    }
}
