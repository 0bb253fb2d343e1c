/*
 * Optional postal address of an organization and its validator. Every field is nullable, and each
 * rule runs only when its field is present, so an address with all fields null passes validation.
 */
using FluentValidation;
using CyroRex.ISO3166;
using CyroRex.Metadata;

namespace CyroRex.Expose.Net.Organizations
{
    public sealed class OrganizationAddressDto
    {
        public string? Street { get; set; }

        public string? City { get; set; }

        public Country? Country { get; set; }

        public string? PostalCode { get; set; }

        public string? Note { get; set; }

        public ReadOnlyMeta? Meta { get; set; }
    }

    public class OrganizationAddressDtoValidator : AbstractValidator<OrganizationAddressDto>
    {
        public OrganizationAddressDtoValidator()
        {
            RuleFor(m => m.Street).MaximumLength(128).When(m => m.Street is not null);
            RuleFor(m => m.City).MaximumLength(64).When(m => m.City is not null);
            // Rejects a Country that is present but equal to default(Country), the uninitialized
            // value.
            RuleFor(m => m.Country).NotEqual(default(Country)).When(m => m.Country is not null);
            // The length is counted in characters, so a seven-character postal code fails while a
            // six-character one passes.
            RuleFor(m => m.PostalCode).MaximumLength(6).When(m => m.PostalCode is not null);
            RuleFor(m => m.Note).MaximumLength(4096).When(m => m.Note is not null);
        }

        /// <summary>
        /// Shared instance; the rules never change after construction.
        /// </summary>
        public static readonly OrganizationAddressDtoValidator Instance = new();
    }
}
