/*
 * Skeleton shared by single-report printouts. The header is the title block plus a date block that
 * the subclass supplies through GetDateInfo. The body is the common sales report summary. The
 * footer is a blank line, an informational notice and another blank line.
 * DailySalesReportBaseDocument extends the body, and the detailed interval sections replace the
 * footer with nothing.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Printing.Documents
{
    using System;
    using System.Collections.Generic;
    using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;
    using CyroRex.ByteArray;

    internal abstract class SalesReportBaseDocument : Document
    {
        protected readonly SalesReportBase salesReport;

        public SalesReportBaseDocument(SalesReportBase salesReport)
        {
            this.salesReport = salesReport ?? throw new ArgumentNullException(nameof(salesReport));
        }

        protected abstract string Title { get; }

        protected override IEnumerable<byte> GetHeader()
        {
            var byteCollection = new ByteCollection(Encoding)
                .AddRange(this.GetCenteredTitleHeader(this.Title))
                .AddRange(this.GetDateInfo());

            return byteCollection.GetBytes();
        }

        protected override IEnumerable<byte> GetBody()
        {
            var byteCollection = new ByteCollection(Encoding)
                .AddRange(this.GetSalesReportBody(this.salesReport));

            return byteCollection.GetBytes();
        }

        protected override IEnumerable<byte> GetFooter()
        {
            var byteCollection = new ByteCollection(Encoding)
                .AddLine()
                .AddLine("Tento tlačový výstup má informatívny charakter. Záväzné výstupy je možné získať z garleLia zóny podnikateľa na webe finančnej správy.")
                .AddLine();

            return byteCollection.GetBytes();
        }

        protected abstract IEnumerable<byte> GetDateInfo();

        /// <summary>
        /// Empty by default; DailySalesReportBaseDocument overrides it to return the grand total
        /// line.
        /// </summary>
        protected virtual IEnumerable<byte> GetGrandTotalInfo()
        {
            return [];
        }
    }
}
