/*
 * Base for reports that cover a range of daily sales reports. The header prints the subclass Title
 * as a centred banner, followed by the current date line. GetInterval gives subclasses two lines,
 * one for the From end and one for the To end of an interval.
 */
using System;
using System.Collections.Generic;
using CyroRex.ByteArray;
using CyroRex.mPOS.Fiscals.Virtual.Models;

namespace CyroRex.mPOS.Fiscals.Virtual.Services.Printing.Documents
{
    internal abstract class IntervalSalesReportBaseDocument : Document
    {
        protected readonly DateTime currentDate;
        protected readonly IntervalSalesReports intervalSalesReports;

        public IntervalSalesReportBaseDocument(IntervalSalesReports intervalSalesReports, DateTime currentDate)
        {
            this.intervalSalesReports   = intervalSalesReports ?? throw new ArgumentNullException("intervalSalesReports");
            this.currentDate            = currentDate;
        }

        protected abstract string Title { get; }

        protected override IEnumerable<byte> GetHeader()
        {
            return new ByteCollection(Document.Encoding)
                .AddRange(GetCenteredTitleHeader(Title))
                .AddRange(GetCurrentDate(currentDate))
                .GetBytes();
        }
        
        /// <summary>
        /// Each line shows that end's date in local time and its daily sales report number
        /// right-aligned in 7 columns, so the fields fill 42 columns. Number 12, for example,
        /// prints as five spaces and 12 at the end of the line.
        /// </summary>
        protected IEnumerable<byte> GetInterval(SalesReportInterval interval) => new ByteCollection(Document.Encoding)
            .AddFormatLine("{0,-2}: {1:dd.MM.yyyy}, denná uzávierka č. {2,7}",
                "Od", interval.DateTime.From.ToLocalTime(), interval.Numeric.From)
            .AddFormatLine("{0,-2}: {1:dd.MM.yyyy}, denná uzávierka č. {2,7}",
                "Do", interval.DateTime.To.ToLocalTime(), interval.Numeric.To)
            .GetBytes();
    }
}
