using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Validates a <see cref="CompanyBankAccount"/>.
    /// </summary>
    public sealed class CompanyBankAccountValidator : BaseFluentValidator<CompanyBankAccount>
    {
    }
}
