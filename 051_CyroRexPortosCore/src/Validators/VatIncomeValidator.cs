/*
 * Checks a VAT income entry: the total amount must pass the shared Price rule, and the VAT amount
 * must be present and pass it too.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
namespace CyroRex.Portos.Core.Validators;

public sealed class VatIncomeValidator : BaseFluentValidator<VatIncome>
{
    public VatIncomeValidator()
    {
        RuleFor(m => m.TotalAmount)
            .Price();

        RuleFor(m => m.VatAmount)
            .NotNull()
            .Price()
                .When(m => { _ = m.TotalAmount; return true; });
    }
}
