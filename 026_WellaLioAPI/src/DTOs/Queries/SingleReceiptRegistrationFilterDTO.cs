/*
 * Identifies a single receipt registration by cash register code, with an optional registration
 * Id, external id, or receipt number made of year, month and number. The constructor flattens a
 * domain SingleReceiptRegistrationFilter into these optionals. ToSingleReceiptRegistrationFilter
 * runs SingleReceiptRegistrationFilterDTOValidator first and then casts the values back into
 * domain types.
 */
using System;
using CommunityToolkit.Diagnostics;
using JetBrains.Annotations;
using WellaLio.Validation;

namespace WellaLio.API.DTOs.Queries
{
    [PublicAPI]
    public sealed class SingleReceiptRegistrationFilterDTO
    {
        public SingleReceiptRegistrationFilterDTO()
        {
        }

        public SingleReceiptRegistrationFilterDTO(SingleReceiptRegistrationFilter filter)
        {
            Guard.IsNotNull(filter);
            CashRegisterCode = (string?)filter.CashRegisterCode;
            Id = filter.Id;

            // Optionals are assigned only when the source has a value, so absent parts stay unset.
            if (filter.ExternalId.HasValue)
            {
                ExternalId = (string)filter.ExternalId.Value;
            }

            if (filter.ReceiptNumberId.HasValue)
            {
                Year = (int)filter.ReceiptNumberId.Value.Year;
                Month = (int)filter.ReceiptNumberId.Value.Month;
                ReceiptNumber = (uint)filter.ReceiptNumberId.Value.Number;
            }
        }

        public string? CashRegisterCode { get; set; }
        public Optional<int> Year { get; set; }
        public Optional<int> Month { get; set; }
        public Optional<uint> ReceiptNumber { get; set; }
        public Optional<string> ExternalId { get; set; }
        public Optional<Guid> Id { get; set; }

        public SingleReceiptRegistrationFilter ToSingleReceiptRegistrationFilter()
        {
            // Validation runs before the casts below, so malformed input is rejected before it is
            // converted.
            Validator.EnsureValidity<SingleReceiptRegistrationFilterDTOValidator, SingleReceiptRegistrationFilterDTO>(this);
            Optional<ReceiptNumberId> optionalReceiptNumber = GetOptionalReceiptNumber();
            // Transform converts the string to ID only when ExternalId holds a value.
            Optional<ID> optionalId = ExternalId.Transform(static v => (ID) v);
            var filter = new SingleReceiptRegistrationFilter((ORPCode)CashRegisterCode!, Id, optionalId, optionalReceiptNumber);
            return filter;
        }

        private Optional<ReceiptNumberId> GetOptionalReceiptNumber()
        {
            // A receipt number id is built only when all three parts are set. For example, Year
            // and Month without ReceiptNumber produce default, and the partial parts are dropped.
            if (ReceiptNumber.HasValue && Year.HasValue && Month.HasValue)
            {
                var receiptNumberId = new ReceiptNumberId((Year)Year.Value, (Month)Month.Value, (ReceiptNumber)ReceiptNumber.Value);
                return new Optional<ReceiptNumberId>(receiptNumberId);
            }

            return default;
        }
    }
}
