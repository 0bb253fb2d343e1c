/*
 * Base for every printable report. GetBytes concatenates GetHeader, GetBody and GetFooter into one
 * byte array encoded in code page 852; subclasses override these three, which default to empty.
 * GetPrintOutput decodes those bytes back to text. The protected helpers each build one block of
 * lines through a ByteCollection with the same encoding, and their format strings add up to 42
 * columns per row. GetSalesReportBody composes the ticket count, VAT, negative turnover and cash
 * transfer blocks in one fixed order shared by the sales report printouts.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Printing.Documents
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;
    using CyroRex.ByteArray;
    using CyroRex.Common.Extensions;
    using CyroRex.Math;
    using CyroRex.mPOS.Core.Models;

    internal abstract class Document : IDocument
    {
        /// <summary>
        /// GetPrintOutput decodes with this same encoding, so characters that code page 852 cannot
        /// represent are replaced rather than kept.
        /// </summary>
        protected static readonly Encoding Encoding = Encoding.GetEncoding("ibm852");
        protected static readonly IFormatProvider InvariantCulture = CultureInfo.InvariantCulture;

        /// <summary>
        /// A row of 42 dashes; RowLength is a const, so it can be used here although it is declared
        /// below.
        /// </summary>
        protected static readonly string Separator = new('-', RowLength);

        private const string VatSummarySection = "-- OBRAT ---------------------------------";

        private const string VatSummaryHeader = "DPH        Základ         Daň        Obrat";

        private const string CashTransfersHeader = "-- POHYBY --------------------------------";

        private const string NegativeTurnoversHeader = "-- ZÁPORNÝ OBRAT --- Počet ---------- Suma";

        /// <summary>
        /// Receipt width: every format string below sums to it, e.g. AddAmountLine's
        /// 20+1+5+1+11+1+3 = 42, and the VAT row's 1+1+2+1+1+11+1+11+1+12 = 42.
        /// </summary>
        private const int RowLength = 42;

        /// <summary>
        /// Header, body and footer are each built in full before being joined in that order.
        /// </summary>
        public virtual byte[] GetBytes()
        {
            var header = this.GetHeader();
            var body = this.GetBody();
            var footer = this.GetFooter();

            var byteCollection = new ByteCollection(Encoding)
                .AddRange(header)
                .AddRange(body)
                .AddRange(footer);

            return byteCollection.GetBytes();
        }

        /// <summary>
        /// Explicit interface member: callers through IDocument get text rather than bytes, decoded
        /// with the same code page used to encode.
        /// </summary>
        string IDocument.GetPrintOutput()
        {
            var bytes = this.GetBytes();
            return Encoding.GetString(bytes);
        }

        protected virtual IEnumerable<byte> GetHeader()
        {
            return [];
        }

        protected virtual IEnumerable<byte> GetBody()
        {
            return [];
        }

        protected virtual IEnumerable<byte> GetFooter()
        {
            return [];
        }

        protected IEnumerable<byte> GetCenteredTitleHeader(string title)
        {
            // A null or empty title throws. The block is a separator, a blank line, the title as
            // given, and another blank line.
            if (string.IsNullOrEmpty(title))
            {
                throw new ArgumentNullException(nameof(title));
            }

            var byteCollection = new ByteCollection(Encoding)
                .AddLine(Separator)
                .AddLine()
                .AddLine(title)
                .AddLine();

            return byteCollection.GetBytes();
        }

        protected IEnumerable<byte> GetRecordHeader(IFiscalClosedRecordInfo recordInfo)
        {
            // Record number right-aligned in 4 columns, a slash, then the report number
            // left-aligned in 12: record 15 of report 3 gives "Doklad:   15/3" plus padding before
            // the close date. Unlike GetDate, this date is not converted to local time.
            var byteCollection = new ByteCollection(Encoding)
                .AddFormatLine(InvariantCulture, "Doklad: {0,4}{1}{2,-12} {3:dd.MM.yyyy HH:mm}",
                    recordInfo.RecordNumber,
                    '/',
                    recordInfo.DailySalesReportNumber,
                    recordInfo.RecordCloseDate);

            return byteCollection.GetBytes();
        }

        protected char GetVatCategorySymbol(VatCategory vatCategory)
        {
            // Category values starting at 1 map to letters starting at 'A': value 1 gives 'A' and
            // value 3 gives 'C'.
            var asciiCode = (byte)vatCategory - 1;
            return (char)('A' + asciiCode);
        }

        protected IEnumerable<byte> GetVatSummary(VatCategoriesSummary vatSummary)
        {
            if (vatSummary is null)
            {
                throw new ArgumentNullException(nameof(vatSummary));
            }

            const string vatSummaryFormat = "{0,1} {1,2}% {2,11:N2} {3,11:N2} {4,12:N2}";
            const string vatSummaryTotalSummaryFormat = "Spolu {0,11:N2} {1,11:N2} {2,12:N2}";

            var vatSection = new ByteCollection(Encoding)
                .AddLine(VatSummaryHeader);

            foreach (var vatCategorySummary in vatSummary)
            {
                // Categories with a zero gross amount are skipped, but the total line below always
                // prints, even if every category was skipped.
                if (vatCategorySummary.Amount.Amount == decimal.Zero)
                {
                    continue;
                }

                var category = vatCategorySummary.Category;

                // Row layout: category letter, rate in two columns followed by a percent sign,
                // then base, VAT and gross amount with two decimals; a rate of 20 in the first
                // category gives "A 20%" before the amounts.
                vatSection.AddFormatLine(InvariantCulture, vatSummaryFormat,
                    this.GetVatCategorySymbol(category),
                    vatCategorySummary.Rate,
                    vatCategorySummary.Base.Amount,
                    vatCategorySummary.Vat.Amount,
                    vatCategorySummary.Amount.Amount);
            }

            vatSection.AddFormatLine(InvariantCulture, vatSummaryTotalSummaryFormat,
                    vatSummary.TotalBase.Amount,
                    vatSummary.TotalVat.Amount,
                    vatSummary.TotalAmount.Amount);

            return vatSection.GetBytes();
        }

        protected IEnumerable<byte> GetCurrentDate(DateTime dateTime)
        {
            const string title = "Aktuálny dátum";

            return this.GetDate(dateTime, title);
        }

        protected IEnumerable<byte> GetDate(DateTime dateTime, string title)
        {
            if (string.IsNullOrEmpty(title))
            {
                throw new ArgumentNullException(nameof(title));
            }

            const string dateFormat = "{0,-25} {1:dd.MM.yyyy HH:mm}";

            // The title is cut to 23 characters and given a colon, so it fits the 25-column label
            // field before the 16-character date.
            var titleWithColon = title.Crop(23) + ':';

            // The date is converted to local time and printed as day.month.year hours:minutes.
            var byteCollection = new ByteCollection(Encoding)
                .AddFormatLine(InvariantCulture, dateFormat, titleWithColon, dateTime.ToLocalTime());

            return byteCollection.GetBytes();
        }

        protected IEnumerable<byte> GetSalesReportBody(SalesReportBase salesReport)
        {
            // Blocks print in this order: ticket count, VAT section header and summary, negative
            // turnover, then cash transfers. A null VatSummary throws ArgumentNullException from
            // GetVatSummary.
            var ticketsCount = this.GetTicketsCount(salesReport);
            var negativeSummary = this.GetNegativeAmountsSummary(salesReport);
            var cashBalance = this.GetCashTransferSummary(salesReport);

            var salesReportSummaryBytes = new ByteCollection(Encoding)
                .AddRange(ticketsCount)
                .AddLine(VatSummarySection)
                .AddRange(this.GetVatSummary(salesReport.VatSummary))
                .AddRange(negativeSummary)
                .AddRange(cashBalance);

            return salesReportSummaryBytes.GetBytes();
        }

        private IEnumerable<byte> GetTicketsCount(SalesReportBase salesReport)
        {
            const string format = "{0,-30} {1,11}";
            const string title = "Počet dokladov:";

            var byteCollection = new ByteCollection(Encoding)
                .AddFormatLine(InvariantCulture, format, title, salesReport.TicketsCount);

            return byteCollection.GetBytes();
        }

        private IEnumerable<byte> GetNegativeAmountsSummary(SalesReportBase salesReport)
        {
            var currency = salesReport.CurrencyLabel;
            var emptyAmount = new Money(decimal.Zero, currency);

            // Discount, negative, return and total amounts are multiplied by -1 before printing,
            // so their printed sign is the opposite of the stored one.
            var discountAmount = salesReport.DiscountAmount * -1;
            var discountCount = salesReport.DiscountCount;

            var negativeAmount = salesReport.NegativeAmount * -1;
            var negativeCount = salesReport.NegativeCount;

            var returnAmount = salesReport.ReturnAmount * -1;
            var returnCount = salesReport.ReturnCount;

            var totalTurnoversAmount = salesReport.TotalNegativeItemsAmount * -1;
            var totalTurnoversCount = salesReport.TotalNegativeItemsCount;

            // The invalid-record and cancellation lines always print a count of 0 and a zero
            // amount in the report's currency.
            const uint invalidRecordsCount = 0;
            var invalidRecordsCountAmount = emptyAmount;

            const uint negativeReceiptsCount = 0;
            var negativeReceiptsAmount = emptyAmount;

            // Net rounding is rounding up minus rounding down: 0.03 up and 0.01 down print 0.02.
            // It uses the overload without a count column.
            var roundingAmount = salesReport.RoundingUp - salesReport.RoundingDown;

            var negativeAmountsSection = new ByteCollection(Encoding)
                .AddLine(NegativeTurnoversHeader)
                .AddRange(this.AddAmountLine("Zľava", discountCount, discountAmount))
                .AddRange(this.AddAmountLine("Záporné", negativeCount, negativeAmount))
                .AddRange(this.AddAmountLine("Vrátenie tovaru", returnCount, returnAmount))
                .AddRange(this.AddAmountLine("Záporný obrat spolu:", totalTurnoversCount, totalTurnoversAmount))
                .AddRange(this.AddAmountLine("Neplatné doklady:", invalidRecordsCount, invalidRecordsCountAmount))
                .AddRange(this.AddAmountLine("Storno:", negativeReceiptsCount, negativeReceiptsAmount))
                .AddRange(this.AddAmountLine("Zaokhrúhlenie:", roundingAmount));

            return negativeAmountsSection.GetBytes();
        }

        private IEnumerable<byte> GetCashTransferSummary(SalesReportBase salesReport)
        {
            var cashTransfersBalance = salesReport.CashTransfersBalance;
            var cashTransfersCount = salesReport.CashTransfersCount;

            // Deposits and withdrawals share one line that shows their count and net balance.
            var byteCollection = new ByteCollection(Encoding)
                .AddLine(CashTransfersHeader)
                .AddRange(this.AddAmountLine("Vklady a výbery", cashTransfersCount, cashTransfersBalance));

            return byteCollection.GetBytes();
        }

        /// <summary>
        /// Three-column line: description cropped to the 20-column field, count in 5, amount with
        /// two decimals in 11, and up to 3 characters of currency. A null or empty description
        /// throws. Alignment pads but does not truncate count or amount, so wider values push the
        /// row past 42 columns.
        /// </summary>
        protected IEnumerable<byte> AddAmountLine(string description, uint count, Money amount)
        {
            if (string.IsNullOrEmpty(description))
            {
                throw new ArgumentException("Description must be provided");
            }

            const string format = "{0,-20} {1,5} {2,11:N2} {3,3}";

            var byteCollection = new ByteCollection(Encoding)
                .AddFormatLine(
                    InvariantCulture,
                    format,
                    description.Crop(20),
                    count,
                    amount.Amount,
                    amount.CurrencyLabel.Crop(3));

            return byteCollection.GetBytes();
        }

        /// <summary>
        /// Variant without a count column: description in 26 columns, amount in 11 and currency in
        /// 3, which still totals 42 with the separating spaces.
        /// </summary>
        protected IEnumerable<byte> AddAmountLine(string description, Money amount)
        {
            if (string.IsNullOrEmpty(description))
            {
                throw new ArgumentException("Description must be provided");
            }

            const string format = "{0,-26} {1,11:N2} {2,3}";

            var byteCollection = new ByteCollection(Encoding)
                .AddFormatLine(
                    InvariantCulture,
                    format,
                    description.Crop(26),
                    amount.Amount,
                    amount.CurrencyLabel.Crop(3));

            return byteCollection.GetBytes();
        }
    }
}
