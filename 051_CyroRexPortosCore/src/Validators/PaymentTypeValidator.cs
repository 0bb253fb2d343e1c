/*
 * Checks a PaymentType: its byte Number must pass the AsPaymentTypeNumber rule and its Description
 * must be non-empty, with the shared NotEmpty message.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class PaymentTypeValidator : BaseFluentValidator<PaymentType>
    {
        public PaymentTypeValidator()
        {
            this.RuleFor(pt => pt.Number).AsPaymentTypeNumber();
            this.RuleFor(pt => pt.Description).NotEmpty().WithMessage(ValidationMessages.NotEmpty);
        }
    }
}
