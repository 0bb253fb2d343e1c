/*
 * Validator for MeasureQuantity whose constructor registers no rules, so it adds no checks of its
 * own.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class MeasureQuantityValidator : BaseFluentValidator<MeasureQuantity>
    {
        public MeasureQuantityValidator()
        {
            
        }
    }
}
