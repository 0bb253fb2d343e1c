/*
 * Validates a ticket payment: the amount must pass NonZeroForeignPrice, and PaymentType is checked
 * by a nested TicketPaymentTypeInfoValidator. A static Instance is kept for reuse.
 */
using FluentValidation;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class TicketPaymentValidator : BaseFluentValidator<TicketPayment>
    {
        public static readonly TicketPaymentValidator Instance = new TicketPaymentValidator();

        public TicketPaymentValidator()
        {
            RuleFor(m => m.Amount)
                .NonZeroForeignPrice();

            RuleFor(tp => tp.PaymentType)
                .SetValidator(new TicketPaymentTypeInfoValidator());
        }
    }
}
