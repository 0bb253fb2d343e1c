/*
 * Converts a report's fiscal totals between model and DTO: six counts, eight money amounts, a
 * close date and a list of VAT incomes. ToModel turns each MoneyDto into Money, using the default
 * Money for any missing one. It builds the model with an object initializer rather than the
 * BeginInit/EndInit sequence used elsewhere. Create maps each amount through MoneyDto.Create and
 * each VAT income through VatIncomeDto.Create. No version is carried in either direction.
 */
using CyroRex.Math;
using CyroRex.mPOS.Core.DTOs.Extensions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Core.DTOs
{
    public class DailySalesReportFiscalInfoDto
    {
        public uint TicketsCount { get; set; }
        public MoneyDto StornoAmount { get; set; }
        public uint StornoCount { get; set; }
        public MoneyDto DiscountAmount { get; set; }
        public uint DiscountCount { get; set; }
        public MoneyDto NegativeAmount { get; set; }
        public uint NegativeCount { get; set; }
        public MoneyDto ReturnAmount { get; set; }
        public uint ReturnCount { get; set; }
        public MoneyDto InvalidAmount { get; set; }
        public uint InvalidCount { get; set; }
        public MoneyDto RoundingUp { get; set; }
        public MoneyDto RoundingDown { get; set; }
        public DateTime CloseDate { get; set; }
        public List<VatIncomeDto> VatIncomes { get; set; }
        public MoneyDto GrandTotal { get; set; }

        public DailySalesReportFiscalInfo ToModel()
        {
            // Every absent amount becomes default(Money) instead of null, so a model built from a
            // partial DTO has a value in all eight money fields. For example, a DTO whose
            // StornoAmount is null yields a model whose StornoAmount equals default(Money), which
            // cannot be told apart from one sent with that value.
            var stornoAmount = StornoAmount?.ToMoney() ?? default(Money);
            var discountAmount = DiscountAmount?.ToMoney() ?? default(Money);
            var negativeAmount = NegativeAmount?.ToMoney() ?? default(Money);
            var returnAmount = ReturnAmount?.ToMoney() ?? default(Money);
            var invalidAmount = InvalidAmount?.ToMoney() ?? default(Money);
            var roundingUp = RoundingUp?.ToMoney() ?? default(Money);
            var roundingDown = RoundingDown?.ToMoney() ?? default(Money);
            var grandTotal = GrandTotal?.ToMoney() ?? default(Money);
            // VatIncomes stays null when the DTO list is null; otherwise ToVatIncomes converts the
            // list.
            var vatIncomes = VatIncomes?.ToVatIncomes();

            // The counts and CloseDate are copied unchanged, and CloseDate keeps its DateTimeKind.
            var model = new DailySalesReportFiscalInfo
            {
                TicketsCount = this.TicketsCount,
                StornoAmount = stornoAmount,
                StornoCount = this.StornoCount,
                DiscountAmount = discountAmount,
                DiscountCount = this.DiscountCount,
                NegativeAmount = negativeAmount,
                NegativeCount = this.NegativeCount,
                ReturnAmount = returnAmount,
                ReturnCount = this.ReturnCount,
                InvalidAmount = invalidAmount,
                InvalidCount = this.InvalidCount,
                RoundingUp = roundingUp,
                RoundingDown = roundingDown,
                CloseDate = this.CloseDate,
                VatIncomes = vatIncomes,
                GrandTotal = grandTotal,
            };

            return model;
        }

        public static DailySalesReportFiscalInfoDto Create(DailySalesReportFiscalInfo info)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));

            // MoneyDto.Create has a Money overload and a Money? overload, and the compiler picks
            // one from each property's declared type. Only the nullable overload can return null,
            // so whether an amount can be null in the DTO depends on how that property is declared
            // on the model.
            var stornoAmount = MoneyDto.Create(info.StornoAmount);
            var discountAmount = MoneyDto.Create(info.DiscountAmount);
            var negativeAmount = MoneyDto.Create(info.NegativeAmount);
            var returnAmount = MoneyDto.Create(info.ReturnAmount);
            var invalidAmount = MoneyDto.Create(info.InvalidAmount);
            var roundingUp = MoneyDto.Create(info.RoundingUp);
            var roundingDown = MoneyDto.Create(info.RoundingDown);
            var grandTotal = MoneyDto.Create(info.GrandTotal);
            // Each VAT income is mapped into a new list; a null list stays null.
            var vatIncomes = info.VatIncomes?.Select(VatIncomeDto.Create).ToList();

            return new DailySalesReportFiscalInfoDto
            {
                TicketsCount = info.TicketsCount,
                StornoAmount = stornoAmount,
                StornoCount = info.StornoCount,
                DiscountAmount = discountAmount,
                DiscountCount = info.DiscountCount,
                NegativeAmount = negativeAmount,
                NegativeCount = info.NegativeCount,
                ReturnAmount = returnAmount,
                ReturnCount = info.ReturnCount,
                InvalidAmount = invalidAmount,
                InvalidCount = info.InvalidCount,
                RoundingUp = roundingUp,
                RoundingDown = roundingDown,
                CloseDate = info.CloseDate,
                VatIncomes = vatIncomes,
                GrandTotal = grandTotal,
            };
        }
    }
}
