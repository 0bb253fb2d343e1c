/*
 * Common header and range lines for reports that span several daily sales reports. The header is
 * the title block followed by the current date supplied at construction. GetInterval prints the
 * From and To bounds of an interval. Subclasses supply the title and build the body.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Printing.Documents
{
    using System;
    using System.Collections.Generic;
    using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;
    using CyroRex.ByteArray;

    internal abstract class IntervalSalesReportBaseDocument : Document
    {
        protected readonly DateTime currentDate;
        protected readonly IntervalSalesReports intervalSalesReports;

        public IntervalSalesReportBaseDocument(IntervalSalesReports intervalSalesReports, DateTime currentDate)
        {
            this.intervalSalesReports = intervalSalesReports ?? throw new ArgumentNullException(nameof(intervalSalesReports));
            // currentDate is the print time passed in by the caller, not a report date;
            // GetCurrentDate later converts it to local time.
            this.currentDate = currentDate;
        }

        protected abstract string Title { get; }

        protected override IEnumerable<byte> GetHeader()
        {
            var byteCollection = new ByteCollection(Encoding)
                .AddRange(this.GetCenteredTitleHeader(this.Title))
                .AddRange(this.GetCurrentDate(this.currentDate));

            return byteCollection.GetBytes();
        }

        protected IEnumerable<byte> GetInterval(SalesReportInterval interval)
        {
            const string lineFormat = "{0,-2}: {1:dd.MM.yyyy}, denná uzávierka č. {2,7}";

            // Each bound pairs a local-time date with a daily sales report number. "Od" labels the
            // start and "Do" the end, and each line fills 2+2+10+21+7 = 42 columns.
            var firstDate = interval.DateTime.From.ToLocalTime();
            var firstNumber = interval.Numeric.From;

            var lastDate = interval.DateTime.To.ToLocalTime();
            var lastNumber = interval.Numeric.To;

            var intervalHeader = new ByteCollection(Encoding)
                .AddFormatLine(lineFormat, "Od", firstDate, firstNumber)
                .AddFormatLine(lineFormat, "Do", lastDate, lastNumber);

            return intervalHeader.GetBytes();
        }
    }
}
