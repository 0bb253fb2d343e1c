/*
 * Requires a PluImage's Url to be non-empty; no WithMessage is set, so the shared resource message
 * is not used.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class PluImageValidator : BaseFluentValidator<PluImage>
    {
        public PluImageValidator()
        {
            this.RuleFor(m => m.Url).NotEmpty();
        }
    }
}
