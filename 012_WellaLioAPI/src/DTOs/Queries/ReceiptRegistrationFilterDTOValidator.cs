/*
 * Checks a ReceiptRegistrationFilterDTO before it becomes a filter: the format of identifiers and
 * codes, and that no From/To pair is reversed.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs.Queries
{
    public sealed class ReceiptRegistrationFilterDTOValidator : FluentValidator<ReceiptRegistrationFilterDTO>
    {
        public ReceiptRegistrationFilterDTOValidator()
        {
            RuleFor(m => m.ExternalId)
                .Must(ID.IsValid)
                .When(m => m.ExternalId is not null);

            RuleFor(m => m.CashRegisterCode)
                .Matches("^[0-9]{16,17}$");

            // A lower bound of 1 rejects receipt number 0.
            RuleFor(m => m.ReceiptNumberFrom)
                .InclusiveBetween(1u, uint.MaxValue);

            RuleFor(m => m.ReceiptNumberTo)
                .InclusiveBetween(1u, uint.MaxValue);

            // Order is checked only when both ends exist, so From 5 with no To passes and From 5
            // To 3 fails.
            RuleFor(m => m.ReceiptNumberTo)
                .GreaterThanOrEqualTo(m => m.ReceiptNumberFrom)
                .When(m => m.ReceiptNumberFrom.HasValue && m.ReceiptNumberTo.HasValue);

            RuleFor(m => m.DateTo)
                .GreaterThanOrEqualTo(m => m.DateFrom)
                .When(m => m.DateFrom.HasValue && m.DateTo.HasValue);
        }
    }
}
