/*
 * Checks a Fiscal record: Name, Type and DKP must each be non-empty, and each failure reports the
 * shared NotEmpty resource message.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class FiscalValidator : BaseFluentValidator<Fiscal>
    {
        public FiscalValidator()
        {
            this.RuleFor(m => m.Name).NotEmpty().WithMessage(Resources.ValidationMessages.NotEmpty);
            this.RuleFor(m => m.Type).NotEmpty().WithMessage(Resources.ValidationMessages.NotEmpty);
            this.RuleFor(m => m.DKP).NotEmpty().WithMessage(Resources.ValidationMessages.NotEmpty);
        }
    }
}
