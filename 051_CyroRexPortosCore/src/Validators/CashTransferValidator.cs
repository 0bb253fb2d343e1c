/*
 * Requires a non-empty Amount that also passes the NonZeroPrice rule, and a non-empty Employee
 * whose contents UserInfoValidator then checks.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Validators;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators;

public sealed class CashTransferValidator : BaseFluentValidator<CashTransfer>
{
    public CashTransferValidator()
    {
        RuleFor(m => m.Amount)
            .NotEmpty()
            .NonZeroPrice();

        RuleFor(m => m.Employee)
            .NotEmpty()
            .SetValidator(new UserInfoValidator());
    }
}
