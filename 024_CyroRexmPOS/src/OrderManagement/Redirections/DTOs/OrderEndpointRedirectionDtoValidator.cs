/*
 * Checks a bound redirection rule's item list before conversion. Every rule is guarded by Items !=
 * null, so a null list passes here and later becomes an empty list in ToModel.
 */
using FluentValidation;
using CyroRex.mPOS.Core.Resources;
using CyroRex.mPOS.OrderManagement.Redirections.DTOs.Validators;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.OrderManagement.Redirections.DTOs
{
    internal sealed class OrderEndpointRedirectionDtoValidator : AbstractValidator<OrderEndpointRedirectionDto>
    {
        /// <summary>
        /// The per-item validator runs only when the list has no null entries, so it is never
        /// handed a null element.
        /// </summary>
        public OrderEndpointRedirectionDtoValidator()
        {
            // items
            RuleForEach(m => m.Items)
                .SetValidator(new OrderEndpointRedirectionItemDtoValidator())
                .When(m => m.Items != null && m.Items.All(i => i != null));

            RuleFor(m => m.Items)
                .Must(item => item != null)
                .When(m => m.Items != null)
                .WithMessage(ValidationMessages.CollectionContainsEmptyElement);

            // An empty list fails here, in line with the at-least-one-item check in
            // OrderEndpointRedirection.
            RuleFor(m => m.Items)
                .Must(i => i.Count > 0)
                .When(m => m.Items != null)
                .WithMessage(ValidationMessages.CollectionCannotBeEmpty);

            RuleFor(m => m.Items)
                .Must(ItemsHaveUniqueUniqueOriginEndpoints)
                .When(m => m.Items != null)
                .WithMessage("Redirection items must have unique origin endpoint names.");
        }

        private bool ItemsHaveUniqueUniqueOriginEndpoints(List<OrderEndpointRedirectionItemDto> items)
        {
            if (items == null)
            {
                return true;
            }

            // GroupBy keys on the origin name with ordinal, case-sensitive comparison. Items A→B
            // and A→C form a group of two and fail, while A→B and a→C pass. Null items all share a
            // null key, so two of them also fail.
            return items.GroupBy(i => i?.OriginEndpointName).All(g => g.Count() == 1);
        }
    }
}
