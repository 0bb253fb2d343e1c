/*
 * Rejects a filter whose device name list holds a null or empty string. A null list is skipped and
 * zone names are not checked. Whitespace-only names pass here and are later dropped by the DTO.
 */
using FluentValidation;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.OrderManagement.Redirections.DTOs
{
    internal sealed class OrderEndpointRedirectionFilterDtoValidator : AbstractValidator<OrderEndpointRedirectionFilterDto>
    {
        public OrderEndpointRedirectionFilterDtoValidator()
        {
            RuleForEach(m => m.DeviceNames)
                .Must(item => !string.IsNullOrEmpty(item))
                .When(m => m.DeviceNames != null)
                .WithMessage(ValidationMessages.CollectionContainsEmptyElement);
        }
    }
}
