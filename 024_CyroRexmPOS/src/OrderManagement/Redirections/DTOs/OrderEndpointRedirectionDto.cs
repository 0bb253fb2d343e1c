/*
 * Binds one redirection rule from configuration and turns it into an OrderEndpointRedirection.
 * ToModel validates the whole DTO first, then fills in defaults for missing parts and converts the
 * filter and each item through their own ToModel calls.
 */
using FluentValidation;
using CyroRex.mPOS.OrderManagement.Redirections.DTOs.Validators;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.OrderManagement.Redirections.DTOs
{
    internal sealed class OrderEndpointRedirectionDto
    {
        public bool? IsActive { get; set; }

        public OrderEndpointRedirectionFilterDto Filter { get; set; }

        public List<OrderEndpointRedirectionItemDto> Items { get; set; } = new List<OrderEndpointRedirectionItemDto>();

        public OrderEndpointRedirection ToModel()
        {
            new OrderEndpointRedirectionDtoValidator().ValidateAndThrow(this);

            // A missing IsActive counts as active.
            var active = IsActive ?? true;
            var filter = Filter?.ToModel() ?? OrderEndpointRedirectionFilter.CreateEmpty();
            // OfType skips null entries, so they never reach an item's ToModel.
            var items = Items?.OfType<OrderEndpointRedirectionItemDto>().Select(i => i.ToModel()).ToList() ?? new List<OrderEndpointRedirectionItem>();

            return new OrderEndpointRedirection(active, filter, items);
        }
    }
}
