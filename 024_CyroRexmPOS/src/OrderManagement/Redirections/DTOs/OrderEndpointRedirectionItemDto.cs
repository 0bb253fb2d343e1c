/*
 * Carries one origin-to-destination endpoint name pair from configuration. ToModel runs the item
 * validator, which throws on failure, and then builds an OrderEndpointRedirectionItem, whose
 * constructor adds its own checks.
 */
using FluentValidation;
using CyroRex.mPOS.OrderManagement.Redirections.DTOs.Validators;

namespace CyroRex.mPOS.OrderManagement.Redirections.DTOs
{
    internal sealed class OrderEndpointRedirectionItemDto
    {
        public string OriginEndpointName { get; set; }

        public string DestinationEndpointName { get; set; }

        public OrderEndpointRedirectionItem ToModel()
        {
            new OrderEndpointRedirectionItemDtoValidator().ValidateAndThrow(this);

            // The constructor also throws when origin equals destination, which the validator does
            // not check.
            return new OrderEndpointRedirectionItem(OriginEndpointName, DestinationEndpointName);
        }
    }
}
