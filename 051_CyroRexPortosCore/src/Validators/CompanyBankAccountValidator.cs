/*
 * Plugs CompanyBankAccount into the shared validator base, declaring no rules of its own.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.Core.Validators;

public sealed class CompanyBankAccountValidator : BaseFluentValidator<CompanyBankAccount>
{
    public CompanyBankAccountValidator()
    {
    }
}
