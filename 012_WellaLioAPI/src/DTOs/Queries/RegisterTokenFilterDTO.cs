/*
 * Query input for register tokens, optionally narrowed by registration type and state, where
 * ToModel copies the scalar fields into a RegisterTokenFilter and wraps each From/To pair in a
 * range object.
 */
using System;

namespace WellaLio.API.DTOs.Queries
{
    public sealed class RegisterTokenFilterDTO
    {
        public RegistrationType? Type { get; set; }
        public Guid? Id { get; set; }
        public string ExternalId { get; set; }
        public string CashRegisterCode { get; set; }
        public uint? ReceiptNumberFrom { get; set; }
        public uint? ReceiptNumberTo { get; set; }
        public DateTimeOffset? DateFrom { get; set; }
        public DateTimeOffset? DateTo { get; set; }
        public RegisterTokenFilterState? State { get; set; }


        internal RegisterTokenFilter ToModel() =>
            new()
            {
                Type = Type,
                Id = Id,
                ExternalId = ExternalId,
                Date = new DateTimeOffsetRange(DateFrom, DateTo),
                CashRegisterCode = CashRegisterCode,
                ReceiptNumber = new ReceiptNumberRange(ReceiptNumberFrom, ReceiptNumberTo),
                State = State
            };
    }
}
