/*
 * Converts a cash transfer between its model and a transfer object that holds an amount, a date
 * and an employee. ToModel converts the nested money and user objects first and then calls the
 * CashTransfer constructor. Create builds the nested objects through MoneyDto.Create and
 * UserInfoDto.Create.
 */
using System;

using CyroRex.Math;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class CashTransferDto
    {
        public MoneyDto Amount { get; set; }

        public DateTime Date { get; set; }

        public UserInfoDto Employee { get; set; }

        public CashTransfer ToModel()
        {
            // A missing Amount falls back to default(Money), and a missing Employee stays null, so
            // a partly filled object still converts.
            Money amount = this.Amount?.ToMoney() ?? default(Money);
            UserInfo employee = this.Employee?.ToModel();

            return new CashTransfer(amount, this.Date, employee);
        }

        public static CashTransferDto Create(CashTransfer cashTransfer)
        {
            if (cashTransfer == null)
                throw new ArgumentNullException(nameof(cashTransfer));

            var amount = MoneyDto.Create(cashTransfer.Amount);
            var employee = UserInfoDto.Create(cashTransfer.Employee);

            return new CashTransferDto()
            {
                Amount = amount,
                Date = cashTransfer.Date,
                Employee = employee
            };
        }
    }
}
