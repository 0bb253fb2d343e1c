/*
 * Validates the redirection settings DTO. When the Redirections collection is present, it must be
 * non-empty and contain no null items, and each item is checked by the per-redirection validator.
 * A null collection skips all three rules and passes.
 */
using System.Linq;
using FluentValidation;
using CyroRex.mPOS.Core.Resources;
using CyroRex.mPOS.OrderManagement.Redirections.DTOs.Validators;

namespace CyroRex.mPOS.OrderManagement.Redirections.DTOs
{
    internal sealed class OrderEndpointRedirectionsSettingsDtoValidator : AbstractValidator<OrderEndpointRedirectionsSettingsDto>
    {
        public OrderEndpointRedirectionsSettingsDtoValidator()
        {
            // Item validation runs only when no element is null, so the item validator never
            // receives null. A null element is reported by the next rule instead.
            When(m => m.Redirections != null && m.Redirections.All(i => i != null), () =>
            {
                RuleForEach(m => m.Redirections).SetValidator(new OrderEndpointRedirectionDtoValidator());
            });

            When(m => m.Redirections != null, () =>
            {
                RuleFor(m => m.Redirections)
                    .Must(items => items.All(item => item != null))
                    .WithMessage(ValidationMessages.CollectionContainsEmptyElement);
            });

            When(m => m.Redirections != null, () =>
            {
                RuleFor(m => m.Redirections)
                    .Must(i => i.Count > 0)
                    .WithMessage(ValidationMessages.CollectionCannotBeEmpty);
            });
        }
    }
}
