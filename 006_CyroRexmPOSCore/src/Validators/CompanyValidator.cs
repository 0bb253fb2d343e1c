/*
 * Checks a Company: CRN and name must be non-empty and the type must not be null. Each address,
 * bank account and contact in its collections goes through that item type's own validator. The
 * discount rate must pass the shared discount-rate check, and a default company must also have a
 * rate of exactly zero.
 */
using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;
using CyroRex.Common.Extensions;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Validates a <see cref="Company"/>.
    /// </summary>
    public sealed class CompanyValidator : BaseFluentValidator<Company>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompanyValidator" /> class.
        /// </summary>
        public CompanyValidator()
            : base()
        {
            RuleFor(m => m.CRN).NotEmpty().WithMessage(ValidationMessages.NotEmpty);
            RuleFor(m => m.Name).NotEmpty().WithMessage(ValidationMessages.NotEmpty);
            // The When guards make the per-item rules run only when a collection is present.
            RuleForEach(m => m.Addresses).SetValidator(new CompanyAddressValidator()).When(m => m.Addresses != null);
            RuleForEach(m => m.BankAccounts).SetValidator(new CompanyBankAccountValidator()).When(m => m.BankAccounts != null);
            RuleForEach(c => c.Contacts).SetValidator(new CompanyContactValidator()).When(m => m.Contacts != null);
            RuleFor(c => c.Type).SetValidator(new NotNullPropertyValidator()).WithMessage(ValidationMessages.NotNull);
            RuleFor(c => c.DiscountRate).SetValidator(new DiscountRatePropertyValidator());
            RuleFor(c => c.DiscountRate).Equal(decimal.Zero).When(c => c.IsDefault).WithMessage(ValidationMessages.MustEqualToFormat.FormatWith(decimal.Zero));
        }
    }
}
