using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Validates an <see cref="Address"/>.
    /// </summary>
    public sealed class AddressValidator : BaseFluentValidator<Address>
    {
    }
}
