/*
 * Validates a lookup of one receipt registration: a 16–17 digit cash register code, a non-empty
 * Id, a valid ExternalId, and a receipt number, year and month given together.
 */
using System;
using WellaLio.Validation;
using FluentValidation;

namespace WellaLio.API.DTOs.Queries;

public sealed class SingleReceiptRegistrationFilterDTOValidator : FluentValidator<SingleReceiptRegistrationFilterDTO>
{
    public static readonly SingleReceiptRegistrationFilterDTOValidator Instance = new();

    public SingleReceiptRegistrationFilterDTOValidator()
    {
        RuleFor(m => m.CashRegisterCode)
            .Matches("^[0-9]{16,17}$");

        // Required when neither Id nor ExternalId is given, or when Year or Month is set; Id plus
        // Year still requires it.
        RuleFor(m => m.ReceiptNumber)
            .Cascade(CascadeMode.Stop)
            .MustHasValue()
            .When(m => !(m.Id.HasNonDefaultValue() || m.ExternalId.HasNonDefaultValue()) || m.Year.HasValue || m.Month.HasValue);

        // Year and Month each become required once either of the others is set, so ReceiptNumber=5
        // alone fails on both; Stop skips the range check after a missing value.
        RuleFor(m => m.Year)
            .MustHasValue(v => v.Cascade(CascadeMode.Stop).InclusiveBetween(2019, 9999))
            .When(m => m.ReceiptNumber.HasValue || m.Month.HasValue);

        RuleFor(m => m.Month)
            .MustHasValue(v => v.Cascade(CascadeMode.Stop).InclusiveBetween(1, 12))
            .When(m => m.ReceiptNumber.HasValue || m.Year.HasValue);

        RuleFor(m => m.ReceiptNumber)
            .ForValue(v => v.Cascade(CascadeMode.Stop).InclusiveBetween(1u, uint.MaxValue))
            .When(m => m.ReceiptNumber.HasValue);

        RuleFor(m => m.ExternalId)
            .ForValue(v => v.Must(ID.IsValid))
            .When(m => m.ExternalId.HasNonDefaultValue());

        RuleFor(m => m.Id)
            .ForValue(v => v.NotEqual(Guid.Empty))
            .When(m => m.Id.HasValue);
    }
}
