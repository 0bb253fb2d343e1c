/*
 * Validator for PluOrderingItem whose empty constructor registers no rules of its own.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class PluOrderingItemValidator : BaseFluentValidator<PluOrderingItem>
    {
        public PluOrderingItemValidator()
        {
        }
    }
}
