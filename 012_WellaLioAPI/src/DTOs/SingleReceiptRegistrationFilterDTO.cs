/*
 * Binds the query values that select one receipt registration and turns them into a
 * SingleReceiptRegistrationFilter. Only CashRegisterCode is required at binding, and the rest are
 * Optional. ToModel validates the whole object first, then combines year, month and number into a
 * ReceiptNumberId and converts ExternalId to ID.
 */
using FluentValidation;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using WellaLio;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
    public sealed class SingleReceiptRegistrationFilterDTO
    {                       
        [BindRequired]
        public string CashRegisterCode { get; set; } = null!;

        public Optional<int> Year { get; set; }

        public Optional<int> Month { get; set; }
        
        public Optional<uint> ReceiptNumber { get; set; }

        public Optional<string> ExternalId { get; set; }

        public Optional<Guid> Id { get; set; }

        internal SingleReceiptRegistrationFilter ToModel()
        {
            Validator.EnsureValidity<SingleReceiptRegistrationFilterDTOValidator, SingleReceiptRegistrationFilterDTO>(this);

            var receiptNumberId = GetOptionalReceiptNumber();

            var externalId = ExternalId.Transform(v => (ID)v);

            return new SingleReceiptRegistrationFilter(
                cashRegister: CashRegisterCode,
                id: Id,
                externalId: externalId,
                receiptNumber: receiptNumberId
            );  
        }

        /// <summary>
        /// Returns an empty Optional unless number, year and month all have values; for example,
        /// number 15 with a year but no month yields no receipt number.
        /// </summary>
        private Optional<ReceiptNumberId> GetOptionalReceiptNumber()
        {                      
            if (ReceiptNumber.HasValue && Year.HasValue && Month.HasValue)
            {
                var receiptNumberId = new ReceiptNumberId(
                    year: Year.Value,
                    month: Month.Value,
                    number: ReceiptNumber.Value
                );

                return new Optional<ReceiptNumberId>(receiptNumberId);
            }

            return default;
        }
    }
}
