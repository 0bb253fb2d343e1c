using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Validates a <see cref="BankAccount"/>.
    /// </summary>
    public sealed class BankAccountValidator : BaseFluentValidator<BankAccount>
    {
    }
}
