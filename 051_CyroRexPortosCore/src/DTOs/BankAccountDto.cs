/*
 * Copies the five bank account strings between the BankAccount model and its transfer shape, one
 * property at a time in each direction, without checking or normalizing any value.
 */
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.DTOs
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
      return new BankAccount
      {
        BankCountry = BankCountry,
        BankName = BankName,
        IBAN = IBAN,
        Number = Number,
        SWIFT = SWIFT,
      };
    }

    public static BankAccountDto Create(BankAccount bankAccount)
    {
      // A null model is rejected here; unlike the address DTO, there is no variant that returns
      // null.
      if (bankAccount == null) { throw new ArgumentNullException(nameof(bankAccount)); }

      return new BankAccountDto
      {
        BankCountry = bankAccount.BankCountry,
        BankName = bankAccount.BankName,
        IBAN = bankAccount.IBAN,
        Number = bankAccount.Number,
        SWIFT = bankAccount.SWIFT,
      };
    }
  }
}
