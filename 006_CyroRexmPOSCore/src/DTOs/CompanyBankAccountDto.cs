/*
 * Maps a company bank account, made up of the five bank fields and an IsDefault flag, between the
 * CompanyBankAccount model and a transfer object. ToModel assigns all six properties between
 * BeginInit and EndInit. Create copies them from a model and rejects null. CompanyDto.Create calls
 * Create for each account in a company's list.
 */
using System;

using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class CompanyBankAccountDto
    {
        public string BankCountry { get; set; }
        public string BankName { get; set; }
        public string IBAN { get; set; }
        public string Number { get; set; }
        public string SWIFT { get; set; }
        /// <summary>
        /// The flag is copied unchanged in both directions. Nothing here checks how many of a
        /// company's accounts have it set.
        /// </summary>
        public bool IsDefault { get; set; }

        public CompanyBankAccount ToModel()
        {
            var companyBankAccount = new CompanyBankAccount();
            companyBankAccount.BeginInit();

            companyBankAccount.BankCountry = this.BankCountry;
            companyBankAccount.BankName = this.BankName;
            companyBankAccount.IBAN = this.IBAN;
            companyBankAccount.Number = this.Number;
            companyBankAccount.SWIFT = this.SWIFT;
            companyBankAccount.IsDefault = this.IsDefault;

            companyBankAccount.EndInit();

            return companyBankAccount;
        }

        public static CompanyBankAccountDto Create(CompanyBankAccount bankAccount)
        {
            if (bankAccount == null)
                throw new ArgumentNullException(nameof(bankAccount));
            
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
    }
}
