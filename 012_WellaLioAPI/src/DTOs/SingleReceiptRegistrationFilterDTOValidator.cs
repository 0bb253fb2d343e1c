/*
 * Rules for the single-receipt filter: a receipt is picked either by a full year, month and
 * number, or by Id or ExternalId alone, and each given value must fall in its range.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
    public sealed class SingleReceiptRegistrationFilterDTOValidator : FluentValidator<SingleReceiptRegistrationFilterDTO>
    {
        public SingleReceiptRegistrationFilterDTOValidator()
        {
            RuleFor(m => m.CashRegisterCode)
                .Matches("^[0-9]{16,17}$"); // caution for KA production environment returns 17 digits

            // The number may be absent only when Id or ExternalId has a non-default value and
            // neither Year nor Month is given. Id alone passes, but Id with Year 2020 still needs
            // a number.
            RuleFor(m => m.ReceiptNumber)
                .Cascade(CascadeMode.Stop)
                .MustHasValue()
                .When(m => !((m.Id.HasNonDefaultValue() || m.ExternalId.HasNonDefaultValue()) && !m.Year.HasValue && !m.Month.HasValue));

            // With the Month rule, any one of number, year or month makes the other two required,
            // so the triple is all-or-nothing.
            RuleFor(m => m.Year)
                .MustHasValue(v => v.Cascade(CascadeMode.Stop).InclusiveBetween(2019, 9999))
                .When(m => m.ReceiptNumber.HasValue || m.Month.HasValue);

            RuleFor(m => m.Month)
                .MustHasValue(v => v.Cascade(CascadeMode.Stop).InclusiveBetween(1, 12))
                .When(m => m.ReceiptNumber.HasValue || m.Year.HasValue);

            // For ReceiptNumber caution receiving 0 in ReceiptNumber is not treat as MustHasValue violation
            RuleFor(m => m.ReceiptNumber)
                .ForValue(v => v.Cascade(CascadeMode.Stop).InclusiveBetween(1, uint.MaxValue))
                .When(m => m.ReceiptNumber.HasValue);

            RuleFor(m => m.ExternalId)
                .ForValue(v => v.Must(ID.IsValid))
                .When(m => m.ExternalId.HasNonDefaultValue());

            // Caution receiving Empty Guid is not treat as MustHasValue violation
            RuleFor(m => m.Id)
                .ForValue(v => v.NotEqual(Guid.Empty))
                .When(m => m.Id.HasValue);
        }
    }
}
