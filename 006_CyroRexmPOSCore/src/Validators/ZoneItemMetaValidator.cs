/*
 * Checks a zone item's layout metadata: Position must be present and hold valid coordinates, Width
 * must be positive, and Color and Shape must be present.
 */
using FluentValidation;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    public sealed class ZoneItemMetaValidator : BaseFluentValidator<ZoneItemMeta>
    {
        public ZoneItemMetaValidator()
        {
            this.RuleFor(m => m.Position)
                .SetValidator(new NotNullPropertyValidator())
                .SetValidator(new CoordinatePropertyValidator());

            this.RuleFor(m => m.Position)
                .SetValidator(new CoordinatePropertyValidator());

            // Zero fails as well as negative values, while a width of 0.5 passes.
            this.RuleFor(m => m.Width)
                .GreaterThan(decimal.Zero)
                .WithMessage(ValidationMessages.PositiveNonZeroNumber);

            this.RuleFor(m => m.Color)
                .SetValidator(new NotNullPropertyValidator());

            // The When clause means a null Color produces only the not-null failure above. It
            // never reaches the RGB format check.
            this.RuleFor(m => m.Color)
                .SetValidator(new RGBColorPropertyValidator())
                .When(m => m.Color != null);

            this.RuleFor(m => m.Shape)
                .SetValidator(new NotNullPropertyValidator());
        }
    }
}
