/*
 * Query input for receipt registrations, where ToModel folds each From/To pair into a range object
 * for a ReceiptRegistrationFilter.
 */
using System;

namespace WellaLio.API.DTOs.Queries
{
    public sealed class ReceiptRegistrationFilterDTO
    {
        public Guid? Id { get; set; }
        public string ExternalId { get; set; }
        public string CashRegisterCode { get; set; }
        public uint? ReceiptNumberFrom { get; set; }
        public uint? ReceiptNumberTo { get; set; }
        public DateTimeOffset? DateFrom { get; set; }
        public DateTimeOffset? DateTo { get; set; }
        public RegistrationRecordProcessStatus? Status { get; set; }


        internal ReceiptRegistrationFilter ToModel() =>
            new()
            {
                Id = Id,
                ExternalId = ExternalId,
                Date = new DateTimeOffsetRange(DateFrom, DateTo),
                CashRegisterCode = CashRegisterCode,
                ReceiptNumber = new ReceiptNumberRange(ReceiptNumberFrom, ReceiptNumberTo),
                ProcessStatus = Status,
            };
    }
}
