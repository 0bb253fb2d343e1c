/*
 * Shared base for printouts of a single daily sales report. It keeps the report, prints its close
 * date as the date line and adds the cumulative total after a separator. It refuses to render a
 * report that has not been closed.
 */
using System;
using System.Collections.Generic;
using CyroRex.ByteArray;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Fiscals.Virtual.Models;

namespace CyroRex.mPOS.Fiscals.Virtual.Services.Printing.Documents
{
    internal abstract class DailySalesReportBaseDocument: SalesReportBaseDocument
    {
        protected readonly DailySalesReport dailySalesReport;
        public DailySalesReportBaseDocument(DailySalesReport dailySalesReport)
            : base(dailySalesReport)
        {
            this.dailySalesReport = dailySalesReport ?? throw new ArgumentNullException(nameof(dailySalesReport));
        }
        
        protected override IEnumerable<byte> GetDateInfo()
        {
            var closeDate = this.dailySalesReport.CloseDate;
            
            // An open report has no close date, so its printout fails here instead of printing a
            // blank date.
            if (closeDate == null)
                throw new InvalidOperationException("Closed daily sales report expected.");
            
            return GetDate(closeDate.Value, "Dátum");
        }

        protected override IEnumerable<byte> GetGrandTotalInfo()
        {
            var grandTotal = this.dailySalesReport.GrandTotal;
            return new ByteCollection(Document.Encoding)
                .AddRange(Separator)
                .AddLine()
                .AddFormatLine(InvariantCulture, "{0,-20} {1,17:N2} {2,3}", 
                    "Kumulovaný obrat:", grandTotal.Amount, grandTotal.CurrencyLabel.Crop(3))
                .GetBytes();
        }
    }
}
