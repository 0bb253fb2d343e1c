/*
 * Defines no rules, so validating the settings DTO itself never fails. Nested DTOs validate
 * themselves during conversion.
 */
using FluentValidation;

namespace CyroRex.mPOS.OrderManagement.Redirections.DTOs.Validators
{
    internal sealed class OrderEndpointRedirectionsSettingsDtoValidator : AbstractValidator<OrderEndpointRedirectionsSettingsDto>
    {
        public OrderEndpointRedirectionsSettingsDtoValidator()
        {
        }
    }
}
