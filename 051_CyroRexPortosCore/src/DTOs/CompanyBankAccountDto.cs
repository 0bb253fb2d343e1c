/*
 * Maps company bank accounts between the CompanyBankAccount model and a mutable DTO. ToModel and
 * Create copy the same six fields, including the IsDefault flag, in opposite directions.
 */
using System;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class CompanyBankAccountDto
    {
        public CompanyBankAccount ToModel()
        {
            return new CompanyBankAccount()
            {
                BankCountry = BankCountry,
                BankName = BankName,
                IBAN = IBAN,
                Number = Number,
                SWIFT = SWIFT,
                IsDefault = IsDefault
            };
        }

        /// <summary>
        /// Builds a DTO from a model and is the counterpart of ToModel, so a round trip through
        /// both carries the same six fields.
        /// </summary>
        public static CompanyBankAccountDto Create(CompanyBankAccount bankAccount)
        {
            // Null input throws ArgumentNullException naming the parameter, instead of a
            // NullReferenceException on the first field read.
            if (bankAccount == null)
            {
                throw new ArgumentNullException(nameof(bankAccount));
            }

            return new CompanyBankAccountDto()
            {
                BankCountry = bankAccount.BankCountry,
                BankName = bankAccount.BankName,
                IBAN = bankAccount.IBAN,
                Number = bankAccount.Number,
                SWIFT = bankAccount.SWIFT,
                IsDefault = bankAccount.IsDefault
            };
        }

        public string BankCountry { get; set; }
        public string BankName { get; set; }
        public string IBAN { get; set; }
        public string Number { get; set; }
        public string SWIFT { get; set; }
        public bool IsDefault { get; set; }
    }
}
