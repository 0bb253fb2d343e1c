/*
 * Flattens a daily sales report model into plain decimals, unsigned counts and two row lists, and
 * rebuilds the model's VAT and payment summaries from them. Create copies only the Amount of each
 * Money value out of the model, so CurrencyLabel is the only place the currency survives.
 * GetVatSummary and GetPayments reverse that by wrapping every decimal back into Money with
 * CurrencyLabel. GetVatSummary builds its rate table through GetVatRates, so both read the same
 * VatSummary rows.
 */
using CyroRex.Math;
using System;
using System.Collections.Generic;
using System.Linq;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.DTOs
{
	using VatRates = mPOS.API.Modules.Fiscals.PortosGarlelia.Models.VatRates;
    public sealed class DailySalesReportDto
    {
        /// <summary>
        /// Both lists start empty, so the three summary methods can iterate a freshly constructed
        /// instance; Create overwrites them with whatever the model yields, which is null when the
        /// model's collection is null.
        /// </summary>
        public DailySalesReportDto()
        {
            this.VatSummary = new List<VatSummaryDto>();
            this.PaymentSummary = new List<PaymentSummaryDto>();
        }

        public uint Number { get; set; }

        public DateTime OpenDate { get; set; }

        public decimal CashTransferBalance { get; set; }

        public uint CashTransfersCount { get; set; }

        public decimal DiscountAmount { get; set; }

        public uint DiscountCount { get; set; }

        public decimal NegativeAmount { get; set; }

        public uint NegativeCount { get; set; }

        public decimal ReturnAmount { get; set; }

        public uint ReturnCount { get; set; }

        public uint TicketsCount { get; set; }

        public decimal RoundingDown { get; set; }

        public decimal RoundingUp { get; set; }

        public string CurrencyLabel { get; set; }

        public string FiscalMemorySerialNumber { get; set; }

        public decimal GrandTotal { get; set; }

        public List<VatSummaryDto> VatSummary { get; set; }

        public List<PaymentSummaryDto> PaymentSummary { get; set; }

        /// <summary>
        /// Rates are ordered by category, so a rate's position in the array follows ascending
        /// category rather than list order; rows {Category 2, Rate 10} and {Category 1, Rate 20}
        /// give [20, 10].
        /// </summary>
        internal VatRates GetVatRates()
        {
            return new VatRates(this.VatSummary.OrderBy(i => i.Category).Select(i => i.Rate).ToArray());
        }

        /// <summary>
        /// The summary starts from the rates of GetVatRates, then each row's Income is assigned to
        /// its category's Amount; because it is assigned and not added, a category that appears
        /// twice keeps the last row's income.
        /// </summary>
        internal VatCategoriesSummary GetVatSummary()
        {
            var currencyLabel = this.CurrencyLabel;

            var summary = new VatCategoriesSummary(GetVatRates(), currencyLabel);

            foreach (var vatCategory in this.VatSummary)
            {
                // The stored byte is cast straight to the model's VatCategory enum, so Category
                // must hold that enum's numeric value.
                var vatCategorySummary = summary.GetVatCategorySummary((mPOS.API.Modules.Fiscals.PortosGarlelia.Models.VatCategory)vatCategory.Category);

                vatCategorySummary.Amount = new Money(vatCategory.Income, currencyLabel);
            }

            return summary;
        }

        /// <summary>
        /// Each payment row is added by name with its Income wrapped in Money in the report's
        /// currency; rows are added in list order.
        /// </summary>
        internal PaymentsSummary GetPayments()
        {
            var currencyLabel = this.CurrencyLabel;

            var summary = new PaymentsSummary(currencyLabel);

            foreach (var payment in this.PaymentSummary)
            {
                summary.Add(payment.Name, new Money(payment.Income, currencyLabel));
            }

            return summary;
        }

        /// <summary>
        /// A null model throws. Null VatSummary or Payments on the model leave the matching DTO
        /// list null instead of empty, because of the null-conditional operators.
        /// </summary>
        internal static DailySalesReportDto Create(DailySalesReport model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // Category and Rate are narrowed to byte, and Income keeps only the decimal Amount of
            // each category's Money.
            var vatSummary = model.VatSummary?
                .Select(i => new VatSummaryDto
                {
                    Category = (byte)i.Category,
                    Income = i.Amount.Amount,
                    Rate = (byte)i.Rate,
                })
                .ToList();

            // Payments are key/value pairs: the key becomes Name and the value's decimal Amount
            // becomes Income.
            var paymentSummary = model.Payments?
                .Select(p => new PaymentSummaryDto
                {
                    Income = p.Value.Amount,
                    Name = p.Key,
                })
                .ToList();

            return new DailySalesReportDto
            {
                CashTransferBalance = model.CashTransfersBalance.Amount,
                CashTransfersCount = model.CashTransfersCount,
                CurrencyLabel = model.CurrencyLabel,
                DiscountAmount = model.DiscountAmount.Amount,
                DiscountCount = model.DiscountCount,
                FiscalMemorySerialNumber = model.FiscalMemorySerialNumber,
                GrandTotal = model.GrandTotal.Amount,
                NegativeAmount = model.NegativeAmount.Amount,
                NegativeCount = model.NegativeCount,
                Number = model.Number,
                OpenDate = model.OpenDate,
                ReturnAmount = model.ReturnAmount.Amount,
                ReturnCount = model.ReturnCount,
                TicketsCount = model.TicketsCount,
                RoundingDown = model.RoundingDown.Amount,
                RoundingUp = model.RoundingUp.Amount,
                PaymentSummary = paymentSummary,
                VatSummary = vatSummary,
            };
        }
    }

    public sealed class PaymentSummaryDto
    {
        public string Name { get; set; }

        public decimal Income { get; set; }
    }

    /// <summary>
    /// Category and Rate are the byte forms that GetVatSummary and GetVatRates turn back into
    /// category and rate values.
    /// </summary>
    public sealed class VatSummaryDto
    {
        public byte Category { get; set; }

        public byte Rate { get; set; }

        public decimal Income { get; set; }
    }
}
