/*
 * Requires both endpoint names to be non-empty and no longer than
 * ModelConstraints.OrderEndpointNameMaximumLength. NotEmpty rejects null, empty and
 * whitespace-only strings, which matches the OrderEndpointRedirectionItem constructor.
 */
using FluentValidation;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.OrderManagement.Redirections.DTOs.Validators
{
    internal sealed class OrderEndpointRedirectionItemDtoValidator : AbstractValidator<OrderEndpointRedirectionItemDto>
    {
        public OrderEndpointRedirectionItemDtoValidator()
        {
            RuleFor(m => m.OriginEndpointName)
                .NotEmpty()
                .MaximumLength(ModelConstraints.OrderEndpointNameMaximumLength);

            RuleFor(m => m.DestinationEndpointName)
                .NotEmpty()
                .MaximumLength(ModelConstraints.OrderEndpointNameMaximumLength);
        }
    }
}
