/*
 * Applies PositiveNonZeroMeasureQuantity to a PluPackaging's Volume only when Volume is set; a
 * null Volume passes without error.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class PluPackagingValidator : BaseFluentValidator<PluPackaging>
    {
        public PluPackagingValidator()
        {
            this.When(m => m.Volume != null, () => this.RuleFor(m => m.Volume).PositiveNonZeroMeasureQuantity());
        }
    }
}
