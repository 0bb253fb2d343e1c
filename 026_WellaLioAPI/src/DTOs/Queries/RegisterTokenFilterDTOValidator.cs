/*
 * Checks a register-token filter before it is used: the external id must pass ID.IsValid when
 * given, and the cash register code must be present and made of 16 or 17 digits. Receipt bounds
 * must be at least 1 and ordered, and date bounds must be ordered. Receipt bounds are only allowed
 * when Type is unset or Receipt. Instance is a single shared validator.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs.Queries
{
    public sealed class RegisterTokenFilterDTOValidator : FluentValidator<RegisterTokenFilterDTO>
    {
        public RegisterTokenFilterDTOValidator()
        {
            RuleFor(m => m.ExternalId)
                .Must(ID.IsValid)
                .When(m => m.ExternalId != null);

            // "1234567890123456" (16 digits) passes, while 15 digits or any letter fails.
            RuleFor(m => m.CashRegisterCode)
                .NotNull()
                .Matches("^[0-9]{16,17}$");

            RuleFor(m => m.ReceiptNumberFrom)
                .InclusiveBetween(1u, uint.MaxValue);

            RuleFor(m => m.ReceiptNumberTo)
                .InclusiveBetween(1u, uint.MaxValue);

            // The ordering check applies only when both bounds are set, so a single open-ended
            // bound is accepted.
            RuleFor(m => m.ReceiptNumberTo)
                .GreaterThanOrEqualTo(m => m.ReceiptNumberFrom)
                .When(m => m.ReceiptNumberFrom.HasValue && m.ReceiptNumberTo.HasValue);

            RuleFor(m => m.DateTo)
                .GreaterThanOrEqualTo(m => m.DateFrom)
                .When(m => m.DateFrom.HasValue && m.DateTo.HasValue);

            RuleFor(m => m.ReceiptNumberFrom)
                .Null()
                .When(m => m.Type is not null and not RegistrationType.Receipt);

            RuleFor(m => m.ReceiptNumberTo)
                .Null()
                .When(m => m.Type is not null and not RegistrationType.Receipt);
        }

        public static readonly RegisterTokenFilterDTOValidator Instance = new();
    }
}
