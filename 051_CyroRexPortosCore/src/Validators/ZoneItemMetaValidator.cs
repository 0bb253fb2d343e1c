/*
 * Checks layout data for a zone item: position must be present and valid coordinates, width above
 * zero, and color and shape present.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;
using System;
namespace CyroRex.Portos.Core.Validators;

public sealed class ZoneItemMetaValidator : BaseFluentValidator<ZoneItemMeta>
{
    public ZoneItemMetaValidator()
    {
        RuleFor(m => m.Position)
            .NotNull()
                .Coordinates();

        RuleFor(m => m.Width)
            .GreaterThan(Decimal.Zero)
                .WithMessage(ValidationMessages.PositiveNonZeroNumber);

        RuleFor(m => m.Color)
            .NotNull();

        // Skipped when Color is null, so a missing color fails only the NotNull rule above.
        RuleFor(m => m.Color)
            .AsRgbColor()
                .When(m => m.Color != null);

        RuleFor(m => m.Shape)
            .NotNull();
    }
}
