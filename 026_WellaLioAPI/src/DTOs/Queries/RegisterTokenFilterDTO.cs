/*
 * Binds optional query parameters for searching register tokens and converts them into a
 * RegisterTokenFilter. Fields map the same way as in the receipt registration filter, with the
 * registration Type and token State added. Unset values stay null, and the receipt number and date
 * pairs become ranges with possibly open ends.
 */
using FluentValidation;

using WellaLio.Validation;

using System;

namespace WellaLio.API.DTOs.Queries
{
    public sealed class RegisterTokenFilterDTO
    {
        public RegistrationType? Type { get; set; }

        public Guid? Id { get; set; }

        public string? ExternalId { get; set; }
        public string? CashRegisterCode { get; set; }
        public uint? ReceiptNumberFrom { get; set; }
        public uint? ReceiptNumberTo { get; set; }
        public DateTimeOffset? DateFrom { get; set; }
        public DateTimeOffset? DateTo { get; set; }

        public RegisterTokenFilterState? State { get; set; }

        public RegisterTokenFilter ToRegisterTokenFilter()
        {
            // Each receipt number bound is converted only when present, so From = 1 with To unset
            // yields a range open at the top.
            var receiptNumberRange = new ReceiptNumberRange(
                ReceiptNumberFrom == null ? null : (ReceiptNumber?)ReceiptNumberFrom,
                ReceiptNumberTo == null ? null : (ReceiptNumber?)ReceiptNumberTo);

            var dateRange = new DateTimeOffsetRange(DateFrom, DateTo);

            return new RegisterTokenFilter()
            {
                Id = Id,
                ExternalId = (ID)ExternalId,
                Date = dateRange,
                CashRegisterCode = (ORPCode)CashRegisterCode,
                ReceiptNumber = receiptNumberRange,
                Type = Type,
                State = State
            };
        }
    }
}
