/*
 * Checks payment type info: Number goes through the shared AsPaymentTypeNumber rule, and
 * Description must be non-empty, reported with the general NotEmpty message.
 */
using FluentValidation;

using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class TicketPaymentTypeInfoValidator : BaseFluentValidator<TicketPaymentTypeInfo>
    {
        public TicketPaymentTypeInfoValidator()
        {
            RuleFor(m => m.Number)
                .AsPaymentTypeNumber();

            RuleFor(m => m.Description)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);
        }
    }
}
