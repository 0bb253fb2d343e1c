/*
 * Registers no rules of its own, though CustomerValidator still attaches it to each customer's
 * Company.
 */
namespace CyroRex.Portos.Core.Validators
{
    using Models;

    public sealed class CustomerCompanyValidator : BaseFluentValidator<CustomerCompany>
    {
        #region Constructor(s)

        public CustomerCompanyValidator()
        {
        }

        #endregion
    }
}
