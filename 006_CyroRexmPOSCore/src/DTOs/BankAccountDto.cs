/*
 * Copies a bank account's five string fields (country, bank name, IBAN, number and SWIFT) between
 * the BankAccount model and a transfer object. ToModel fills a new model between BeginInit and
 * EndInit. Create reads a model back into a new object and throws ArgumentNullException when it is
 * given null.
 */
using System;

using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class BankAccountDto
    {
        public string BankCountry { get; set; }
        public string BankName { get; set; }
        public string IBAN { get; set; }
        public string Number { get; set; }
        public string SWIFT { get; set; }

        public BankAccount ToModel()
        {
            var bankAccount = new BankAccount();
            // All five fields are assigned after BeginInit and before EndInit, so the model
            // receives them as one initialization block.
            bankAccount.BeginInit();

            bankAccount.BankCountry = this.BankCountry;
            bankAccount.BankName = this.BankName;
            bankAccount.IBAN = this.IBAN;
            bankAccount.Number = this.Number;
            bankAccount.SWIFT = this.SWIFT;

            bankAccount.EndInit();

            return bankAccount;
        }

        public static BankAccountDto Create(BankAccount bankAccount)
        {
            if (bankAccount == null)
                throw new ArgumentNullException(nameof(bankAccount));
            
            return new BankAccountDto()
            {
                BankCountry = bankAccount.BankCountry,
                BankName = bankAccount.BankName,
                IBAN = bankAccount.IBAN,
                Number = bankAccount.Number,
                SWIFT = bankAccount.SWIFT
            };
        }
    }
}
