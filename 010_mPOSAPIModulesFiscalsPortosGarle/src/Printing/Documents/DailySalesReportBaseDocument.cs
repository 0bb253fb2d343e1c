/*
 * Shared layout for printouts of a single daily sales report. The header comes from
 * SalesReportBaseDocument, using the report's close date. The body appends a payments section
 * after the common sales report body. The report is kept both as the base salesReport and here
 * with its concrete type, so subclasses can read daily-only fields such as Number, CloseDate,
 * Payments and GrandTotal.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Printing.Documents
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;
    using CyroRex.ByteArray;

    internal abstract class DailySalesReportBaseDocument : SalesReportBaseDocument
    {
        protected readonly DailySalesReport dailySalesReport;

        private const string PaymentsHeader = "-- PLATIDLÁ ------------------------------";

        public DailySalesReportBaseDocument(DailySalesReport dailySalesReport)
            : base(dailySalesReport)
        {
            this.dailySalesReport = dailySalesReport ?? throw new ArgumentNullException(nameof(dailySalesReport));
        }

        protected override IEnumerable<byte> GetBody()
        {
            // Order matters: the common summary (tickets, VAT, negative turnover, cash transfers)
            // prints first, and payments come last.
            var salesReportBytes = base.GetBody();
            var byteCollection = new ByteCollection(Encoding)
                .AddRange(salesReportBytes)
                .AddRange(this.GetPaymentsSummary());

            return byteCollection.GetBytes();
        }

        protected override IEnumerable<byte> GetDateInfo()
        {
            var closeDate = this.dailySalesReport.CloseDate;
            // A missing CloseDate throws when the bytes are built, not in the constructor;
            // OverviewSalesReportDocument overrides this method, so it never reaches this check.
            if (closeDate is null)
            {
                throw new InvalidOperationException("Closed daily sales report expected.");
            }

            return this.GetDate(closeDate.Value, "Dátum");
        }

        protected override IEnumerable<byte> GetGrandTotalInfo()
        {
            // Uses the two-column AddAmountLine layout, e.g. the label, then 12,345.67 in
            // invariant N2 format, then the currency.
            const string totalTurnoverLabel = "Kumulovaný obrat:";
            var grandTotalAmount = this.dailySalesReport.GrandTotal;

            return this.AddAmountLine(totalTurnoverLabel, grandTotalAmount);
        }

        private IEnumerable<byte> GetPaymentsSummary()
        {
            var paymentsSummary = this.dailySalesReport.Payments;
            // With no payments, the whole section is left out, header included.
            if (paymentsSummary.Count is 0)
            {
                return Enumerable.Empty<byte>();
            }

            var paymentsSection = new ByteCollection(Encoding)
                .AddLine(PaymentsHeader);

            // Payment lines print largest amount first; each key becomes the line label and each
            // value its amount.
            var orderedPayments = paymentsSummary.OrderByDescending(p => p.Value.Amount);
            foreach (var payment in orderedPayments)
            {
                var typeLabel = payment.Key;
                var paymentAmount = payment.Value;
                var amountLine = this.AddAmountLine(typeLabel, paymentAmount);
                paymentsSection.AddRange(amountLine);
            }

            return paymentsSection.GetBytes();
        }
    }
}
