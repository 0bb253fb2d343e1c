using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Validates a <see cref="CompanyAddress"/>.
    /// </summary>
    public sealed class CompanyAddressValidator : BaseFluentValidator<CompanyAddress>
    {
    }
}
