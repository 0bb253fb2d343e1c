/*
 * Carries registration query criteria as plain nullable values and converts them to and from the
 * domain RegistrationFilter. Domain wrapper types (ID, ORPCode, ReceiptNumber) are cast to strings
 * and numbers on the way in and back on the way out, and paired bounds become range objects.
 * RegistrationFilterDTOValidator checks the plain values with the same rules as the register-token
 * validator, except that the cash register code may be left out. ToRegistrationFilter does not
 * call the validator itself.
 */
using System;
using CommunityToolkit.Diagnostics;
using FluentValidation;
using JetBrains.Annotations;
using WellaLio.Validation;

namespace WellaLio.API.DTOs.Queries
{
    [PublicAPI]
    public sealed class RegistrationFilterDTO
    {
        public RegistrationFilterDTO()
        {
        }

        public RegistrationFilterDTO(RegistrationFilter filter)
        {
            // Guard.IsNotNull throws ArgumentNullException, so a null filter never reaches the
            // property copies.
            Guard.IsNotNull(filter);
            Type = filter.Type;
            Id = filter.Id;
            ExternalId = (string?)filter.ExternalId;
            CashRegisterCode = (string?)filter.CashRegisterCode;
            // The null-conditional access means a filter with no receipt range leaves both bounds
            // null instead of throwing.
            ReceiptNumberFrom = (uint?)filter.ReceiptNumber?.From;
            ReceiptNumberTo = (uint?)filter.ReceiptNumber?.To;
            DateFrom = filter.Date?.From;
            DateTo = filter.Date?.To;
            Status = filter.ProcessStatus;
        }

        public RegistrationType? Type { get; set; }
        public Guid? Id { get; set; }
        public string? ExternalId { get; set; }
        public string? CashRegisterCode { get; set; }
        public uint? ReceiptNumberFrom { get; set; }
        public uint? ReceiptNumberTo { get; set; }
        public DateTimeOffset? DateFrom { get; set; }
        public DateTimeOffset? DateTo { get; set; }
        public RegistrationRecordProcessStatus? Status { get; set; }

        public RegistrationFilter ToRegistrationFilter()
        {
            // Both ranges are always created, even when both of their ends are null, so the result
            // carries range objects and never null ranges.
            var receiptNumberRange = new ReceiptNumberRange((ReceiptNumber?)ReceiptNumberFrom, (ReceiptNumber?)ReceiptNumberTo);
            var dateRange = new DateTimeOffsetRange(DateFrom, DateTo);

            return new RegistrationFilter
            {
                Id = Id,
                ExternalId = (ID)ExternalId!,
                Date = dateRange,
                CashRegisterCode = (ORPCode)CashRegisterCode!,
                ReceiptNumber = receiptNumberRange,
                ProcessStatus = Status,
                Type = Type
            };
        }
    }

    [PublicAPI]
    public sealed class RegistrationFilterDTOValidator : FluentValidator<RegistrationFilterDTO>
    {
        public RegistrationFilterDTOValidator()
        {
            RuleFor(m => m.ExternalId)
                .Must(ID.IsValid)
                .When(m => m.ExternalId is not null);

            // There is no NotNull here, unlike in RegisterTokenFilterDTOValidator, so this filter
            // may omit the cash register code. A given code must still be 16 or 17 digits.
            RuleFor(m => m.CashRegisterCode)
                .Matches("^[0-9]{16,17}$");

            // InclusiveBetween from 1 to uint.MaxValue only rules out 0, because no uint exceeds
            // the upper bound.
            RuleFor(m => m.ReceiptNumberFrom)
                .InclusiveBetween(1u, uint.MaxValue);

            RuleFor(m => m.ReceiptNumberTo)
                .InclusiveBetween(1u, uint.MaxValue);

            RuleFor(m => m.ReceiptNumberTo)
                .GreaterThanOrEqualTo(m => m.ReceiptNumberFrom)
                .When(m => m.ReceiptNumberFrom.HasValue && m.ReceiptNumberTo.HasValue);

            RuleFor(m => m.DateTo)
                .GreaterThanOrEqualTo(m => m.DateFrom)
                .When(m => m.DateFrom.HasValue && m.DateTo.HasValue);

            // For example, Type set to any value other than Receipt together with
            // ReceiptNumberFrom = 5 fails, while a null Type with the same bound passes.
            RuleFor(m => m.ReceiptNumberFrom)
                .Null()
                .When(m => m.Type is not null and not RegistrationType.Receipt);

            RuleFor(m => m.ReceiptNumberTo)
                .Null()
                .When(m => m.Type is not null and not RegistrationType.Receipt);
        }

        public static readonly RegistrationFilterDTOValidator Instance = new();
    }
}
