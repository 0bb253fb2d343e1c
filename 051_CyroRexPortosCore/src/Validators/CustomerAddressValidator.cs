/*
 * Every address field is optional: a null value skips its rule. A field that is present must not
 * be empty or whitespace only, since NotEmpty rejects both.
 */
namespace CyroRex.Portos.Core.Validators
{
    using FluentValidation;
    using Models;

    public sealed class CustomerAddressValidator : BaseFluentValidator<CustomerAddress>
    {
        #region Constructor(s)

        public CustomerAddressValidator()
        {
            RuleFor(m => m.Street)
                .NotEmpty()
                .When(m => m.Street is not null);
            RuleFor(m => m.City)
                .NotEmpty()
                .When(m => m.City is not null);
            RuleFor(m => m.Country)
                .NotEmpty()
                .When(m => m.Country is not null);
            RuleFor(m => m.PostalCode)
                .NotEmpty()
                .When(m => m.PostalCode is not null);
            // Coordinates is a nullable value, so the coordinate check runs only when a position
            // is actually set.
            RuleFor(m => m.Coordinates)
                .GeoCoordinates()
                .When(m => m.Coordinates.HasValue);
            RuleFor(m => m.Note)
                .NotEmpty()
                .When(m => m.Note is not null);
        }

        #endregion
    }
}
