/*
 * Defines the rules for a Company. Registration number, name and type must be present. Each
 * address, bank account and contact goes through its own child validator. The discount rate passes
 * the shared discount rule, and a default company must also have a zero discount.
 */
namespace CyroRex.Portos.Core.Validators
{
    using Common.Extensions;
    using FluentValidation;
    using Models;
    using Resources;

    public sealed class CompanyValidator : BaseFluentValidator<Company>
    {
        #region Constructor(s)

        public CompanyValidator()
        {
            RuleFor(m => m.CRN)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);
            RuleFor(m => m.Name)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);
            RuleForEach(m => m.Addresses)
                .SetValidator(new CompanyAddressValidator())
                .When(m => m.Addresses is not null);
            RuleForEach(m => m.BankAccounts)
                .SetValidator(new CompanyBankAccountValidator())
                .When(m => m.BankAccounts is not null);
            RuleForEach(c => c.Contacts)
                .SetValidator(new CompanyContactValidator())
                .When(m => m.Contacts is not null);
            RuleFor(c => c.Type)
                .NotNull()
                .WithMessage(ValidationMessages.NotNull);
            RuleFor(c => c.DiscountRate)
                .DiscountRate();
            // This rule runs alongside the one above rather than replacing it. A default company
            // with a discount of 5 gets this error, while a non-default company may keep that
            // discount.
            RuleFor(c => c.DiscountRate)
                .Equal(DiscountRate.Zero)
                .When(c => c.IsDefault)
                .WithMessage(ValidationMessages.MustEqualToFormat.FormatWith(decimal.Zero));
        }

        #endregion
    }
}
