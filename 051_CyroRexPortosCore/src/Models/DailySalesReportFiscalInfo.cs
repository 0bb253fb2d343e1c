/*
 * Holds the fiscal totals that DailySalesReport takes from the fiscal info context when it closes:
 * a count and a VAT-inclusive amount for tickets and for each kind of ticket item, the VAT
 * incomes, two rounding amounts and a grand total. The three total income properties are not
 * stored but asked of VatIncomes on every read. DeepClone, Equals and GetHashCode each go over the
 * same 26 settable properties, so a property added to the class has to be added to all three to be
 * cloned, compared and hashed.
 */
using System;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Every property is settable and unchecked, so counts and amounts are kept exactly as given;
    /// nothing here ties the per-category figures to the grand total or to each other.
    /// </summary>
    public sealed class DailySalesReportFiscalInfo : IDeepCloneable<DailySalesReportFiscalInfo>
    {
        public DailySalesReportFiscalInfo()
        {
            // VatIncomes starts as an empty instance so that the derived totals and DeepClone can
            // run on a new object; setting it to null later would make those members throw.
            VatIncomes = new VatIncomes();
        }

        /// <summary>
        /// Each category pairs a count with an amount including VAT; the pairs are independent and
        /// are not summed by this class.
        /// </summary>
        public uint TicketsCount { get; set; }
        public Price TicketsAmountIncludingVat { get; set; }

        public uint InvalidTicketsCount { get; set; }
        public Price InvalidTicketsAmountIncludingVat { get; set; }

        public uint InvoiceTicketsCount { get; set; }
        public Price InvoiceTicketsAmountIncludingVat { get; set; }

        public uint PositiveTicketItemsCount { get; set; }
        public Price PositiveTicketItemsAmountIncludingVat { get; set; }

        public uint ReturnedContainerTicketItemsCount { get; set; }
        public Price ReturnedContainerTicketItemsAmountIncludingVat { get; set; }

        public uint ReturnedTicketItemsCount { get; set; }
        public Price ReturnedTicketItemsAmountIncludingVat { get; set; }

        public uint CorrectionTicketItemsCount { get; set; }
        public Price CorrectionTicketItemsAmountIncludingVat { get; set; }

        public uint DiscountTicketItemsCount { get; set; }
        public Price DiscountTicketItemsAmountIncludingVat { get; set; }

        public uint AdvanceTicketItemsCount { get; set; }
        public Price AdvanceTicketItemsAmountIncludingVat { get; set; }

        public uint CreditTicketItemsCount { get; set; }
        public Price CreditTicketItemsAmountIncludingVat { get; set; }

        public uint VoucherTicketItemsCount { get; set; }
        public Price VoucherTicketItemsAmountIncludingVat { get; set; }

        /// <summary>
        /// The only property that DeepClone clones rather than assigns, so a clone gets its own
        /// VatIncomes.
        /// </summary>
        public VatIncomes VatIncomes { get; set; }

        /// <summary>
        /// Rounding is kept as two separate amounts, down and up, and neither is applied to any
        /// other value here.
        /// </summary>
        public Price RoundingDown { get; set; }
        public Price RoundingUp { get; set; }

        public Price GrandTotalAmountIncludingVat { get; set; }

        /// <summary>
        /// Derived from VatIncomes on each read and left out of equality, hashing and cloning,
        /// since VatIncomes itself already takes part in all three.
        /// </summary>
        public Price? TotalIncomeAmountIncludingVat => VatIncomes.GetTotalAmount();

        public Price? TotalIncomeAmount => VatIncomes.GetBaseAmount();

        public Price? TotalIncomeAmountVat => VatIncomes.GetVatAmount();

        /// <summary>
        /// Builds a new instance whose VatIncomes is a clone, so later changes to it do not reach
        /// the original; the other 25 properties are assigned directly.
        /// </summary>
        public DailySalesReportFiscalInfo DeepClone()
        {
            var vatIncomes = this.VatIncomes.DeepClone();
            return new DailySalesReportFiscalInfo
            {
                TicketsCount = TicketsCount,
                TicketsAmountIncludingVat = TicketsAmountIncludingVat,
                InvalidTicketsCount = InvalidTicketsCount,
                InvalidTicketsAmountIncludingVat = InvalidTicketsAmountIncludingVat,
                InvoiceTicketsCount = InvoiceTicketsCount,
                InvoiceTicketsAmountIncludingVat = InvoiceTicketsAmountIncludingVat,
                PositiveTicketItemsCount = PositiveTicketItemsCount,
                PositiveTicketItemsAmountIncludingVat = PositiveTicketItemsAmountIncludingVat,
                ReturnedContainerTicketItemsCount = ReturnedContainerTicketItemsCount,
                ReturnedContainerTicketItemsAmountIncludingVat = ReturnedContainerTicketItemsAmountIncludingVat,
                ReturnedTicketItemsCount = ReturnedTicketItemsCount,
                ReturnedTicketItemsAmountIncludingVat = ReturnedTicketItemsAmountIncludingVat,
                CorrectionTicketItemsCount = CorrectionTicketItemsCount,
                CorrectionTicketItemsAmountIncludingVat = CorrectionTicketItemsAmountIncludingVat,
                DiscountTicketItemsCount = DiscountTicketItemsCount,
                DiscountTicketItemsAmountIncludingVat = DiscountTicketItemsAmountIncludingVat,
                AdvanceTicketItemsCount = AdvanceTicketItemsCount,
                AdvanceTicketItemsAmountIncludingVat = AdvanceTicketItemsAmountIncludingVat,
                CreditTicketItemsCount = CreditTicketItemsCount,
                CreditTicketItemsAmountIncludingVat = CreditTicketItemsAmountIncludingVat,
                VoucherTicketItemsCount = VoucherTicketItemsCount,
                VoucherTicketItemsAmountIncludingVat = VoucherTicketItemsAmountIncludingVat,
                VatIncomes = vatIncomes,
                GrandTotalAmountIncludingVat = GrandTotalAmountIncludingVat,
                RoundingDown = RoundingDown,
                RoundingUp = RoundingUp,
            };
        }

        #region Equals
        /// <summary>
        /// Feeds the same 26 properties that Equals compares into System.HashCode, which mixes them
        /// in order, so instances that compare equal hash the same as long as VatIncomes and Price
        /// hash consistently with their own equality.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = new HashCode();
            hashCode.Add(TicketsCount);
            hashCode.Add(TicketsAmountIncludingVat);
            hashCode.Add(InvalidTicketsCount);
            hashCode.Add(InvalidTicketsAmountIncludingVat);
            hashCode.Add(InvoiceTicketsCount);
            hashCode.Add(InvoiceTicketsAmountIncludingVat);
            hashCode.Add(PositiveTicketItemsCount);
            hashCode.Add(PositiveTicketItemsAmountIncludingVat);
            hashCode.Add(ReturnedContainerTicketItemsCount);
            hashCode.Add(ReturnedContainerTicketItemsAmountIncludingVat);
            hashCode.Add(ReturnedTicketItemsCount);
            hashCode.Add(ReturnedTicketItemsAmountIncludingVat);
            hashCode.Add(CorrectionTicketItemsCount);
            hashCode.Add(CorrectionTicketItemsAmountIncludingVat);
            hashCode.Add(DiscountTicketItemsCount);
            hashCode.Add(DiscountTicketItemsAmountIncludingVat);
            hashCode.Add(AdvanceTicketItemsCount);
            hashCode.Add(AdvanceTicketItemsAmountIncludingVat);
            hashCode.Add(CreditTicketItemsCount);
            hashCode.Add(CreditTicketItemsAmountIncludingVat);
            hashCode.Add(VoucherTicketItemsCount);
            hashCode.Add(VoucherTicketItemsAmountIncludingVat);
            hashCode.Add(VatIncomes);
            hashCode.Add(GrandTotalAmountIncludingVat);
            hashCode.Add(RoundingDown);
            hashCode.Add(RoundingUp);
            return hashCode.ToHashCode();
        }

        public override bool Equals(object obj) => obj is DailySalesReportFiscalInfo other && Equals(other);
        /// <summary>
        /// The pattern match makes a null argument return false before the static comparison runs.
        /// </summary>
        public bool Equals(DailySalesReportFiscalInfo other) => other is DailySalesReportFiscalInfo otherData && Equals(this, otherData);

        /// <summary>
        /// The same reference, or both null, is equal and one null is not; then every count,
        /// amount, VatIncomes, the grand total and both rounding values must match, and the chain
        /// stops at the first difference.
        /// </summary>
        public static bool Equals(DailySalesReportFiscalInfo first, DailySalesReportFiscalInfo second)
        {
            if (object.ReferenceEquals(first, second) == true)
            {
                return true;
            }
            if (first is null || second is null)
            {
                return false;
            }

            return second is not null
                && first.TicketsCount == second.TicketsCount
                && first.TicketsAmountIncludingVat == second.TicketsAmountIncludingVat

                && first.InvalidTicketsCount == second.InvalidTicketsCount
                && first.InvalidTicketsAmountIncludingVat == second.InvalidTicketsAmountIncludingVat

                && first.InvoiceTicketsCount == second.InvoiceTicketsCount
                && first.InvoiceTicketsAmountIncludingVat == second.InvoiceTicketsAmountIncludingVat

                && first.PositiveTicketItemsCount == second.PositiveTicketItemsCount
                && first.PositiveTicketItemsAmountIncludingVat == second.PositiveTicketItemsAmountIncludingVat

                && first.ReturnedContainerTicketItemsCount == second.ReturnedContainerTicketItemsCount
                && first.ReturnedContainerTicketItemsAmountIncludingVat == second.ReturnedContainerTicketItemsAmountIncludingVat

                && first.ReturnedTicketItemsCount == second.ReturnedTicketItemsCount
                && first.ReturnedTicketItemsAmountIncludingVat == second.ReturnedTicketItemsAmountIncludingVat

                && first.CorrectionTicketItemsCount == second.CorrectionTicketItemsCount
                && first.CorrectionTicketItemsAmountIncludingVat == second.CorrectionTicketItemsAmountIncludingVat

                && first.DiscountTicketItemsCount == second.DiscountTicketItemsCount
                && first.DiscountTicketItemsAmountIncludingVat == second.DiscountTicketItemsAmountIncludingVat

                && first.AdvanceTicketItemsCount == second.AdvanceTicketItemsCount
                && first.AdvanceTicketItemsAmountIncludingVat == second.AdvanceTicketItemsAmountIncludingVat

                && first.CreditTicketItemsCount == second.CreditTicketItemsCount
                && first.CreditTicketItemsAmountIncludingVat == second.CreditTicketItemsAmountIncludingVat

                && first.VoucherTicketItemsCount == second.VoucherTicketItemsCount
                && first.VoucherTicketItemsAmountIncludingVat == second.VoucherTicketItemsAmountIncludingVat

                && first.VatIncomes == second.VatIncomes

                && first.GrandTotalAmountIncludingVat == second.GrandTotalAmountIncludingVat

                && first.RoundingDown == second.RoundingDown

                && first.RoundingUp == second.RoundingUp
                ;
        }

        /// <summary>
        /// The operators route through the static Equals, so == compares values rather than
        /// references and handles null on either side; DailySalesReport relies on this when it
        /// compares FiscalInfo.
        /// </summary>
        public static bool operator ==(DailySalesReportFiscalInfo first, DailySalesReportFiscalInfo second) => Equals(first, second);
        public static bool operator !=(DailySalesReportFiscalInfo first, DailySalesReportFiscalInfo second) => !Equals(first, second);
        #endregion //Equals

        #region IDeepCloneable
        /// <summary>
        /// The non-generic interface member returns the typed clone.
        /// </summary>
        object IDeepCloneable.DeepClone() => DeepClone();
        #endregion //IDeepCloneable
    }
}
