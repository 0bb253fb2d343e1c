/*
 * Carries the fiscal totals of one daily sales report and converts them to and from
 * DailySalesReportFiscalInfo. Most categories come as a uint count paired with a PriceDto amount,
 * while the VAT incomes, the grand total and the two rounding amounts stand alone. ToModel turns
 * each PriceDto into a model price and VatIncomes into a model collection, and Create goes the
 * other way. Both directions copy every field one to one with no arithmetic, so totals are neither
 * checked nor recomputed here.
 */
using System;
using System.Linq;
using CyroRex.Portos.Core.DTOs.Extensions;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class DailySalesReportFiscalInfoDto
    {
        /// <summary>
        /// Counts are uint, so a negative count cannot be carried; each count sits next to the
        /// amount field of the same category.
        /// </summary>
        public uint TicketsCount { get; set; }

        /// <summary>
        /// Amounts may be null on the DTO side; ToModel substitutes a default for each missing one.
        /// </summary>
        public PriceDto TicketsAmountIncludingVat { get; set; }

        public uint InvalidTicketsCount { get; set; }

        public PriceDto InvalidTicketsAmountIncludingVat { get; set; }

        public uint InvoiceTicketsCount { get; set; }

        public PriceDto InvoiceTicketsAmountIncludingVat { get; set; }

        public uint PositiveTicketItemsCount { get; set; }

        public PriceDto PositiveTicketItemsAmountIncludingVat { get; set; }

        public uint ReturnedContainerTicketItemsCount { get; set; }

        public PriceDto ReturnedContainerTicketItemsAmountIncludingVat { get; set; }

        public uint ReturnedTicketItemsCount { get; set; }

        public PriceDto ReturnedTicketItemsAmountIncludingVat { get; set; }

        public uint CorrectionTicketItemsCount { get; set; }

        public PriceDto CorrectionTicketItemsAmountIncludingVat { get; set; }

        public uint DiscountTicketItemsCount { get; set; }

        public PriceDto DiscountTicketItemsAmountIncludingVat { get; set; }

        public uint AdvanceTicketItemsCount { get; set; }

        public PriceDto AdvanceTicketItemsAmountIncludingVat { get; set; }

        public uint CreditTicketItemsCount { get; set; }

        public PriceDto CreditTicketItemsAmountIncludingVat { get; set; }

        public uint VoucherTicketItemsCount { get; set; }

        public PriceDto VoucherTicketItemsAmountIncludingVat { get; set; }

        /// <summary>
        /// Per-VAT breakdown; it may be null, and null is preserved in both directions.
        /// </summary>
        public System.Collections.Generic.List<VatIncomeDto> VatIncomes { get; set; }

        /// <summary>
        /// Copied as given and not derived from the category amounts above.
        /// </summary>
        public PriceDto GrandTotalAmountIncludingVat { get; set; }

        /// <summary>
        /// RoundingDown and RoundingUp are carried as separate amounts and are never combined with
        /// the grand total in this class.
        /// </summary>
        public PriceDto RoundingDown { get; set; }

        public PriceDto RoundingUp { get; set; }

        /// <summary>
        /// Each amount is converted only when present, and a null PriceDto becomes the default
        /// value of the model's price type instead of failing. For example, a DTO whose
        /// TicketsAmountIncludingVat is null yields a model with the default price in that field.
        /// Create on that model then passes the default to PriceDto.Create, so the field is filled
        /// by whatever that call returns rather than staying null.
        /// </summary>
        public DailySalesReportFiscalInfo ToModel()
        {
            // Converted before the initializer; a null list yields a null VatIncomes in the model.
            var vatIncomes = VatIncomes?.ToVatIncomes();
            return new DailySalesReportFiscalInfo
            {
                TicketsCount = TicketsCount,
                TicketsAmountIncludingVat = TicketsAmountIncludingVat?.ToPrice() ?? default,
                InvalidTicketsCount = InvalidTicketsCount,
                InvalidTicketsAmountIncludingVat = InvalidTicketsAmountIncludingVat?.ToPrice() ?? default,
                InvoiceTicketsCount = InvoiceTicketsCount,
                InvoiceTicketsAmountIncludingVat = InvoiceTicketsAmountIncludingVat?.ToPrice() ?? default,
                PositiveTicketItemsCount = PositiveTicketItemsCount,
                PositiveTicketItemsAmountIncludingVat = PositiveTicketItemsAmountIncludingVat?.ToPrice() ?? default,
                ReturnedContainerTicketItemsCount = ReturnedContainerTicketItemsCount,
                ReturnedContainerTicketItemsAmountIncludingVat = ReturnedContainerTicketItemsAmountIncludingVat?.ToPrice() ?? default,
                ReturnedTicketItemsCount = ReturnedTicketItemsCount,
                ReturnedTicketItemsAmountIncludingVat = ReturnedTicketItemsAmountIncludingVat?.ToPrice() ?? default,
                CorrectionTicketItemsCount = CorrectionTicketItemsCount,
                CorrectionTicketItemsAmountIncludingVat = CorrectionTicketItemsAmountIncludingVat?.ToPrice() ?? default,
                DiscountTicketItemsCount = DiscountTicketItemsCount,
                DiscountTicketItemsAmountIncludingVat = DiscountTicketItemsAmountIncludingVat?.ToPrice() ?? default,
                AdvanceTicketItemsCount = AdvanceTicketItemsCount,
                AdvanceTicketItemsAmountIncludingVat = AdvanceTicketItemsAmountIncludingVat?.ToPrice() ?? default,
                CreditTicketItemsCount = CreditTicketItemsCount,
                CreditTicketItemsAmountIncludingVat = CreditTicketItemsAmountIncludingVat?.ToPrice() ?? default,
                VoucherTicketItemsCount = VoucherTicketItemsCount,
                VoucherTicketItemsAmountIncludingVat = VoucherTicketItemsAmountIncludingVat?.ToPrice() ?? default,
                VatIncomes = vatIncomes,
                GrandTotalAmountIncludingVat = GrandTotalAmountIncludingVat?.ToPrice() ?? default,
                RoundingDown = RoundingDown?.ToPrice() ?? default,
                RoundingUp = RoundingUp?.ToPrice() ?? default,
            };
        }

        /// <summary>
        /// Builds the DTO from a model and rejects null with ArgumentNullException. Every amount
        /// goes through PriceDto.Create with no presence check, unlike ToModel, which guards each
        /// amount with a null-conditional call.
        /// </summary>
        public static DailySalesReportFiscalInfoDto Create(DailySalesReportFiscalInfo model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // VatIncomes stays null when the model carries no collection.
            var vatIncomes = model.VatIncomes?.Select(VatIncomeDto.Create).ToList();
            // The field order here mirrors ToModel. A new category needs its count and amount
            // added here, in ToModel and as a pair of properties; a field left out of a mapping is
            // not copied.
            return new DailySalesReportFiscalInfoDto
            {
                TicketsCount = model.TicketsCount,
                TicketsAmountIncludingVat = PriceDto.Create(model.TicketsAmountIncludingVat),
                InvalidTicketsCount = model.InvalidTicketsCount,
                InvalidTicketsAmountIncludingVat = PriceDto.Create(model.InvalidTicketsAmountIncludingVat),
                InvoiceTicketsCount = model.InvoiceTicketsCount,
                InvoiceTicketsAmountIncludingVat = PriceDto.Create(model.InvoiceTicketsAmountIncludingVat),
                PositiveTicketItemsCount = model.PositiveTicketItemsCount,
                PositiveTicketItemsAmountIncludingVat = PriceDto.Create(model.PositiveTicketItemsAmountIncludingVat),
                ReturnedContainerTicketItemsCount = model.ReturnedContainerTicketItemsCount,
                ReturnedContainerTicketItemsAmountIncludingVat = PriceDto.Create(model.ReturnedContainerTicketItemsAmountIncludingVat),
                ReturnedTicketItemsCount = model.ReturnedTicketItemsCount,
                ReturnedTicketItemsAmountIncludingVat = PriceDto.Create(model.ReturnedTicketItemsAmountIncludingVat),
                CorrectionTicketItemsCount = model.CorrectionTicketItemsCount,
                CorrectionTicketItemsAmountIncludingVat = PriceDto.Create(model.CorrectionTicketItemsAmountIncludingVat),
                DiscountTicketItemsCount = model.DiscountTicketItemsCount,
                DiscountTicketItemsAmountIncludingVat = PriceDto.Create(model.DiscountTicketItemsAmountIncludingVat),
                AdvanceTicketItemsCount = model.AdvanceTicketItemsCount,
                AdvanceTicketItemsAmountIncludingVat = PriceDto.Create(model.AdvanceTicketItemsAmountIncludingVat),
                CreditTicketItemsCount = model.CreditTicketItemsCount,
                CreditTicketItemsAmountIncludingVat = PriceDto.Create(model.CreditTicketItemsAmountIncludingVat),
                VoucherTicketItemsCount = model.VoucherTicketItemsCount,
                VoucherTicketItemsAmountIncludingVat = PriceDto.Create(model.VoucherTicketItemsAmountIncludingVat),
                VatIncomes = vatIncomes,
                GrandTotalAmountIncludingVat = PriceDto.Create(model.GrandTotalAmountIncludingVat),
                RoundingDown = PriceDto.Create(model.RoundingDown),
                RoundingUp = PriceDto.Create(model.RoundingUp),
            };
        }
    }
}
