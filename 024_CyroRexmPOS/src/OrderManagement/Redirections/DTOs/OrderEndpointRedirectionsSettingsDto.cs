/*
 * Top-level bound form of the redirection configuration, holding a global switch and a list of
 * rules. ToModel validates itself, then converts each rule, and each rule validates its own items
 * and filter on the way. So a ValidationException from any nested level escapes this call.
 */
using FluentValidation;
using CyroRex.mPOS.OrderManagement.Redirections.DTOs.Validators;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.OrderManagement.Redirections.DTOs
{
    internal sealed class OrderEndpointRedirectionsSettingsDto
    {
        public bool? IsActive { get; set; }

        public List<OrderEndpointRedirectionDto> Redirections { get; set; } = new List<OrderEndpointRedirectionDto>();

        public OrderEndpointRedirectionsSettings ToModel()
        {
            new OrderEndpointRedirectionsSettingsDtoValidator().ValidateAndThrow(this);

            // A missing IsActive enables redirection globally.
            var active = IsActive ?? true;
            // Null rule entries are dropped by OfType. A null list becomes an empty one.
            var redirections = Redirections?.OfType<OrderEndpointRedirectionDto>().Select(m => m.ToModel()).ToList() ?? new List<OrderEndpointRedirection>();

            return new OrderEndpointRedirectionsSettings(active, redirections);
        }
    }
}
