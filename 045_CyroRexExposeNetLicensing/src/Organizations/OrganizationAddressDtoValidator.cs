/*
 * Enforces length limits on the address text fields and skips any that are null, so an entirely
 * empty address passes.
 */
using FluentValidation;
using CyroRex.ISO3166;

namespace CyroRex.Expose.Net.Licensing.Organizations;

public class OrganizationAddressDtoValidator : AbstractValidator<OrganizationAddressDto>
{
    public static readonly OrganizationAddressDtoValidator Instance = new();

    public OrganizationAddressDtoValidator()
    {
        RuleFor(m => m.Street).MaximumLength(128)
            .When(m => m.Street is not null);

        RuleFor(m => m.City).MaximumLength(64)
            .When(m => m.City is not null);
            
        // A supplied country must differ from the default Country value, and an absent one is not
        // checked.
        RuleFor(m => m.Country).NotEqual(new Country())
            .When(m => m.Country.HasValue);

        // Postal codes longer than six characters fail, for example "1234567".
        RuleFor(m => m.PostalCode).MaximumLength(6)
            .When(m => m.PostalCode is not null);

        RuleFor(m => m.Note).MaximumLength(2048)
            .When(m => m.Note is not null);
    }
}
