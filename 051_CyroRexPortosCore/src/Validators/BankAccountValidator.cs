/*
 * Plugs BankAccount into the shared validator base while declaring no rules.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.Core.Validators;

public sealed class BankAccountValidator : BaseFluentValidator<BankAccount>
{
    public BankAccountValidator()
    {
    }
}
