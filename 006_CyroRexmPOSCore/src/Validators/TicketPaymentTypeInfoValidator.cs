/*
 * Requires a payment type number accepted by its property validator and a non-empty description.
 */
namespace CyroRex.mPOS.Core.Validators;

using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

public sealed class TicketPaymentTypeInfoValidator : BaseFluentValidator<TicketPaymentTypeInfo>
{
    public TicketPaymentTypeInfoValidator()
    {
        RuleFor(m => m.Number).SetValidator(new PaymentTypeNumberPropertyValidator());
        RuleFor(m => m.Description).NotEmpty().WithMessage(ValidationMessages.NotEmpty);
    }
}
