/*
 * Base for printouts of a single sales report. The header is the centred Title banner plus the
 * date block that each subclass supplies. The body is the shared sales report body followed by an
 * optional grand total block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.ByteArray;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Fiscals.Virtual.Models;

namespace CyroRex.mPOS.Fiscals.Virtual.Services.Printing.Documents
{
    internal abstract class SalesReportBaseDocument : Document
    {
        protected readonly SalesReportBase salesReport;
        
        public SalesReportBaseDocument(SalesReportBase salesReport)
        {
            this.salesReport = salesReport ?? throw new ArgumentNullException("salesReport");
        }

        protected abstract string Title { get; }

        protected override IEnumerable<byte> GetHeader()
        {
            return new ByteCollection(Document.Encoding)
                .AddRange(GetCenteredTitleHeader(Title))
                .AddRange(GetDateInfo())
                .GetBytes();
        }

        protected override IEnumerable<byte> GetBody() => new ByteCollection(Document.Encoding)
            .AddRange(GetSalesReportBody(salesReport))
            .AddRange(GetGrandTotalInfo())
            .GetBytes();

        protected abstract IEnumerable<byte> GetDateInfo();

        /// <summary>
        /// Empty by default, so subclasses that print no grand total need not override it.
        /// </summary>
        protected virtual IEnumerable<byte> GetGrandTotalInfo() => Enumerable.Empty<byte>();
    }
}
