/*
 * Binds optional query parameters for searching receipt registrations, validates them, and turns
 * them into a ReceiptRegistrationFilter. Each criterion is nullable, and an unset one stays null
 * in the filter. The from/to pairs become range objects whose ends may be open.
 * ToReceiptRegistrationFilter checks nothing itself; the checks live in the validator, which is
 * exposed as a shared Instance.
 */
using FluentValidation;

using WellaLio.Validation;

using System;

namespace WellaLio.API.DTOs.Queries
{
    public sealed class ReceiptRegistrationFilterDTO
    {
        public Guid? Id { get; set; }

        public string? ExternalId { get; set; }
        public string? CashRegisterCode { get; set; }
        public uint? ReceiptNumberFrom { get; set; }
        public uint? ReceiptNumberTo { get; set; }
        public DateTimeOffset? DateFrom { get; set; }
        public DateTimeOffset? DateTo { get; set; }

        public RegistrationRecordProcessStatus? Status { get; set; }

        public ReceiptRegistrationFilter ToReceiptRegistrationFilter()
        {
            // A missing bound stays null instead of going through the ReceiptNumber conversion;
            // for example, From = 5 with To unset gives a range from 5 with no upper end.
            var receiptNumberRange = new ReceiptNumberRange(
                ReceiptNumberFrom == null ? null : (ReceiptNumber?)ReceiptNumberFrom,
                ReceiptNumberTo == null ? null : (ReceiptNumber?)ReceiptNumberTo);

            var dateRange = new DateTimeOffsetRange(DateFrom, DateTo);

            return new ReceiptRegistrationFilter()
            {
                Id = Id,
                ExternalId = (ID)ExternalId,
                Date = dateRange,
                CashRegisterCode = (ORPCode)CashRegisterCode,
                ReceiptNumber = receiptNumberRange,
                ProcessStatus = Status
            };
        }
    }

    public sealed class ReceiptRegistrationFilterDTOValidator : FluentValidator<ReceiptRegistrationFilterDTO>
    {
        public ReceiptRegistrationFilterDTOValidator()
        {
            When(m => m.ExternalId != null, () =>
            {
                RuleFor(m => m.ExternalId)
                    .Must(ID.IsValid);
            });

            // Requires 16 or 17 ASCII digits when a code is given; Matches lets a null value pass,
            // so the code stays optional here.
            RuleFor(m => m.CashRegisterCode)
                .Matches("^[0-9]{16,17}$");
            // Bounds of 1 to uint.MaxValue only exclude zero; an unset number is not checked.
            RuleFor(m => m.ReceiptNumberFrom)
                .InclusiveBetween(1u, uint.MaxValue);
            RuleFor(m => m.ReceiptNumberTo)
                .InclusiveBetween(1u, uint.MaxValue);

            // Ordering is checked only when both ends are set: From 10 with To 3 fails, while From
            // 10 with To unset passes.
            RuleFor(m => m.ReceiptNumberTo)
                .GreaterThanOrEqualTo(m => m.ReceiptNumberFrom)
                .When(m => m.ReceiptNumberFrom.HasValue && m.ReceiptNumberTo.HasValue);

            // Dates follow the same rule, and a DateTo equal to DateFrom is accepted.
            RuleFor(m => m.DateTo)
                .GreaterThanOrEqualTo(m => m.DateFrom)
                .When(m => m.DateFrom.HasValue && m.DateTo.HasValue);
        }

        public static ReceiptRegistrationFilterDTOValidator Instance { get; } = new ReceiptRegistrationFilterDTOValidator();
    }
}
