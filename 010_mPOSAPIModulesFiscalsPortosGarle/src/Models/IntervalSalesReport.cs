/*
 * Groups closed daily sales reports that share a currency and VAT rates into one summary for a
 * period. The VAT summary is accumulated as each report is merged, while the other totals and
 * counts are summed over the merged reports on every read. The constructor seeds the group with
 * its first report. Merge, also reached through TryMerge, appends further compatible reports and
 * widens the covered interval.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using CyroRex.Common.Extensions;
    using CyroRex.Math;
    using CyroRex.Math.Extensions;

    internal class IntervalSalesReport : SalesReportBase, IEnumerable<DailySalesReport>
    {
        private readonly VatCategoriesSummary vatSummary;
        private readonly IList<DailySalesReport> items;

        public IntervalSalesReport(DailySalesReport dsr) : base(dsr?.CurrencyLabel, dsr?.VatRates)
        {
            if (dsr == null)
            {
                throw new ArgumentNullException("dsr");
            }

            // Only closed reports can join; IntervalSalesReports enforces the same rule for the
            // reports it adds.
            if (!dsr.IsClosed)
            {
                throw new ArgumentException("Closed daily sales report expected.", "dsr");
            }

            // A fresh VAT summary with the first report's rates is used, so merging adds into this
            // object and not into any report's own summary; Merge then adds the first report
            // itself.
            this.vatSummary = new VatCategoriesSummary(dsr.VatRates, dsr.CurrencyLabel);

            this.Interval = new SalesReportInterval();
            this.items = new List<DailySalesReport>();

            Merge(dsr);
        }

        public SalesReportInterval Interval { get; }
        public IEnumerable<DailySalesReport> DailySalesReports => this.items;

        public override VatCategoriesSummary VatSummary => vatSummary;
        /// <summary>
        /// Each total is recomputed from the merged reports on every access; counts are summed and
        /// cast to uint.
        /// </summary>
        public override Money CashTransfersBalance => items.SumOrDefault(i => i.CashTransfersBalance, currencyLabel);
        public override uint CashTransfersCount => (uint)items.Sum(i => i.CashTransfersCount);
        public override uint TicketsCount => (uint)items.Sum(i => i.TicketsCount);
        public override Money DiscountAmount => this.items.SumOrDefault(i => i.DiscountAmount, currencyLabel);
        public override uint DiscountCount => (uint)this.items.Sum(i => i.DiscountCount);
        public override Money NegativeAmount => this.items.SumOrDefault(i => i.NegativeAmount, currencyLabel);
        public override uint NegativeCount => (uint)this.items.Sum(i => i.NegativeCount);
        public override Money ReturnAmount => this.items.SumOrDefault(i => i.ReturnAmount, currencyLabel);
        public override uint ReturnCount => (uint)this.items.Sum(i => i.ReturnCount);
        public override Money RoundingDown => this.items.SumOrDefault(i => i.RoundingDown, currencyLabel);
        public override Money RoundingUp => this.items.SumOrDefault(i => i.RoundingUp, currencyLabel);

        internal bool IsMergeable(DailySalesReport dsr)
        {
            if (dsr == null)
            {
                throw new ArgumentNullException("dsr");
            }

            // Reports are compatible when their currency labels are identical and their VAT rates
            // are equal by VatRates.Equals.
            return this.currencyLabel == dsr.CurrencyLabel
                && this.vatRates.Equals(dsr.VatRates);
        }

        /// <summary>
        /// Returns false and leaves the group untouched when the report is not compatible.
        /// </summary>
        internal bool TryMerge(DailySalesReport dsr)
        {
            if (dsr == null)
            {
                throw new ArgumentNullException("dsr");
            }

            var result = IsMergeable(dsr);
            if (result)
            {
                Merge(dsr);
            }

            return result;
        }

        internal void Merge(DailySalesReport dsr)
        {
            if (dsr == null)
            {
                throw new ArgumentNullException("dsr");
            }

            if (!IsMergeable(dsr))
            {
                throw new InvalidOperationException("Provided DSR value is not mergeable with this interval sales report.");
            }

            // The interval is widened to cover the new report before the report is stored and its
            // VAT figures are added.
            this.Interval.Extend(dsr);

            this.items.Add(dsr);

            vatSummary.Add(dsr.VatSummary);
        }

        public IEnumerator<DailySalesReport> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
