/*
 * Checks one redirection item: both endpoint names must be non-empty, and the destination must
 * differ from the origin.
 */
namespace CyroRex.mPOS.OrderManagement.Redirections.DTOs.Validators
{
    using FluentValidation;
    using CyroRex.mPOS.Core.Resources;

    internal sealed class OrderEndpointRedirectionItemDtoValidator : AbstractValidator<OrderEndpointRedirectionItemDto>
    {
        private static OrderEndpointRedirectionItemDtoValidator instance;

        public static OrderEndpointRedirectionItemDtoValidator Instance
        {
            get
            {
                // Builds the shared instance on first access and returns that same object
                // afterwards.
                return instance ?? (instance = new OrderEndpointRedirectionItemDtoValidator());
            }
        }

        public OrderEndpointRedirectionItemDtoValidator()
        {
            RuleFor(m => m.OriginEndpointName)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.DestinationEndpointName)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);

            // The comparison is ordinal and case-sensitive, so "Bar" and "bar" pass. Two nulls or
            // two empty strings compare equal, so they fail here as well as in the NotEmpty rules
            // above.
            RuleFor(m => m.DestinationEndpointName)
                .Must((m, val) => m.DestinationEndpointName != m.OriginEndpointName)
                .WithMessage("Origin and destination endpoint names must not match.");
        }
    }
}
