/*
 * Rejects a stock whose name is null, empty or whitespace; no other property is checked.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators;

public sealed class StockValidator : BaseFluentValidator<Stock>
{
    public StockValidator()
    {
        RuleFor(m => m.Name)
            .NotEmpty()
            .WithMessage(ValidationMessages.NotEmpty);
    }
}
