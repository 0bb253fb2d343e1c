/*
 * Unversioned DTO for a VAT income line: category, rate, total amount and VAT amount, with money
 * values nested as MoneyDto.
 */
using System;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class VatIncomeDto
    {
        public byte VatCategory { get; set; }
        public byte VatRate { get; set; }
        public MoneyDto TotalAmount { get; set; }
        public MoneyDto VatAmount { get; set; }

        public VatIncome ToModel()
        {
            // A missing amount becomes default(Money) rather than failing, so a partially filled
            // DTO still converts.
            var totalAmount = TotalAmount?.ToMoney() ?? default(Money);
            var vatAmount = VatAmount?.ToMoney() ?? default(Money);
            return new VatIncome(VatCategory, VatRate, totalAmount, vatAmount);
        }

        public static VatIncomeDto Create(VatIncome vatIncome)
        {
            if (vatIncome == null) throw new ArgumentNullException(nameof(vatIncome));

            // Both amounts are wrapped via MoneyDto.Create; the model's properties use the
            // VAT-capitalized names.
            var totalAmount = MoneyDto.Create(vatIncome.TotalAmount);
            var vatAmount = MoneyDto.Create(vatIncome.VATAmount);
            return new VatIncomeDto
            {
                VatCategory = vatIncome.VATCategory,
                VatRate = vatIncome.VATRate,
                TotalAmount = totalAmount,
                VatAmount = vatAmount
            };
        }
    }
}
