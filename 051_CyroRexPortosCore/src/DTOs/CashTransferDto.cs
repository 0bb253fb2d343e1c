/*
 * Converts a cash transfer between the model and its transfer shape, handing the amount to the
 * price DTO and the employee to the user info DTO.
 */
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.DTOs
{
  public class CashTransferDto
  {
    public PriceDto Amount { get; set; }
    public DateTime Date { get; set; }
    public UserInfoDto Employee { get; set; }

    public CashTransfer ToModel()
    {
      // A missing Amount becomes a default Price rather than null, while a missing Employee is
      // passed on as null.
      return new CashTransfer(
        this.Amount?.ToPrice() ?? new Price(),
        this.Date,
        this.Employee?.ToModel());
    }

    public static CashTransferDto Create(CashTransfer cashTransfer)
    {
      if (cashTransfer == null) { throw new ArgumentNullException(nameof(cashTransfer)); }

      var amount = PriceDto.Create(cashTransfer.Amount);
      var employee = UserInfoDto.CreateOrNull(cashTransfer.Employee);
      return new CashTransferDto
      {
        Amount = amount,
        Date = cashTransfer.Date,
        Employee = employee,
      };
    }
  }
}
