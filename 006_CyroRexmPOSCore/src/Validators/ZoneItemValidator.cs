/*
 * Validates a zone item's Name and Meta, and hands the contents of Meta to ZoneItemMetaValidator.
 */
using FluentValidation;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    public sealed class ZoneItemValidator : BaseFluentValidator<ZoneItem>
    {
        public ZoneItemValidator()
        {
            this.RuleFor(m => m.Name)
                .SetValidator(new NotNullPropertyValidator());

            this.RuleFor(m => m.Meta)
                .NotNull()
                .WithMessage(ValidationMessages.NotNull);

            // The When clause keeps nested validation off a null Meta, which the NotNull rule
            // above reports once.
            this.RuleFor(m => m.Meta)
                .SetValidator(new ZoneItemMetaValidator())
                .When(m => m.Meta != null);
        }
    }
}
