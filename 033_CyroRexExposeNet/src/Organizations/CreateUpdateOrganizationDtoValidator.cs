/*
 * Shared FluentValidation rules for organization create and update payloads. Derived validators
 * inherit every rule and may add their own.
 */
using FluentValidation;
using FluentValidation.Validators;
using CyroRex.ISO3166;

namespace CyroRex.Expose.Net.Organizations;

public abstract class CreateUpdateOrganizationDtoValidator<T> : AbstractValidator<T> where T : CreateUpdateOrganizationDto
{
    public CreateUpdateOrganizationDtoValidator()
    {
        RuleFor(m => m.Country)
            .NotEqual(default(Country));

        RuleFor(m => m.Name)
            .NotEmpty()
            .MaximumLength(128);

        // The regex accepts exactly 6, 8 or 12 digits, so the length rules only repeat bounds the
        // pattern already enforces, e.g. a 7-digit value fails the pattern.
        RuleFor(m => m.Crn)
            .Matches("^(?:[0-9]{6}|[0-9]{8}|[0-9]{12})$")
            .MinimumLength(6)
            .MaximumLength(12);

        // Two uppercase letters then 8 to 10 digits, e.g. AB12345678 is 10 characters long and
        // passes.
        RuleFor(m => m.VatId)
            .Matches("^[A-Z]{2}[0-9]{8,10}$")
            .MinimumLength(10)
            .MaximumLength(12)
            .When(m => m.VatId is not null);

        RuleFor(m => m.TaxId)
            .Matches("^[0-9]{10}$")
            .Length(10)
            .When(m => m.TaxId is not null);

        // Together with the next rule: a tax payer must give a VatId, and a non-tax-payer must
        // leave it null, so even an empty string fails.
        RuleFor(m => m.VatId)
            .NotEmpty()
            .When(m => m.IsTaxPayer);

        RuleFor(m => m.VatId)
            .Null()
            .When(m => !m.IsTaxPayer);

        RuleFor(m => m.Phone)
            .MaximumLength(15)
            .When(m => m.Phone is not null);

        RuleFor(m => m.Email)
            .EmailAddress(EmailValidationMode.AspNetCoreCompatible)
            .MaximumLength(320)
            .When(m => m.Email is not null);

        // The nested address validator runs only when an address is present.
        RuleFor(m => m.Address)
            .SetValidator(OrganizationAddressDtoValidator.Instance!)
            .When(m => m.Address is not null);

        RuleFor(m => m.MaxSubdomains)
            .GreaterThanOrEqualTo(0);
    }
}
