/*
 * Builds ESC/POS byte streams for receipt printer documents. GetBytes fixes the order of each
 * stream: printer reset, the PC852 code table, and then the header, body and footer that
 * subclasses override. The default footer feeds paper and cuts it. The protected helpers render
 * shared report blocks: title banners, record and date lines, VAT breakdowns, and
 * negative-turnover and cash-transfer summaries. All text goes through the same IBM 852 encoding,
 * and the format strings pad their fields to the 42-column width of Separator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using CyroRex.ByteArray;
using CyroRex.Common.Extensions;
using CyroRex.EscPos;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Fiscals.Virtual.Models;

namespace CyroRex.mPOS.Fiscals.Virtual.Services.Printing.Documents
{
    internal abstract class Document : IDocument
    {
        /// <summary>
        /// Fixed text lines that head the VAT, cash-transfer and negative-turnover blocks.
        /// VatSummaryHeader labels the columns of the rows that GetVatSummary writes.
        /// </summary>
        private const string VatSummarySection = "-- OBRAT ---------------------------------";
        private const string VatSummaryHeader = "DPH        Základ         Daň        Obrat";
        private const string CashTransfersHeader = "-- POHYBY --------------------------------";
        private const string NegativeTurnoversHeader = "-- ZÁPORNÝ OBRAT --- Počet ---------- Suma";

        /// <summary>
        /// Code page 852 matches the PC852 table that GetBytes selects, so the encoded bytes of
        /// accented characters map to the glyphs the printer draws. Changing one without the other
        /// garbles the text.
        /// </summary>
        protected static readonly Encoding Encoding = Encoding.GetEncoding("ibm852");
        /// <summary>
        /// Numbers are formatted with a '.' decimal point and ',' group separator whatever the
        /// machine culture is, so 1234.5 formatted with N2 prints as 1,234.50.
        /// </summary>
        protected static readonly IFormatProvider InvariantCulture = CultureInfo.InvariantCulture;

        /// <summary>
        /// 42 dashes. The format strings in this class pad their fields to the same 42 columns; the
        /// VAT row, for example, is 1+1+2+1+1+11+1+11+1+12.
        /// </summary>
        protected static readonly string Separator = new string('-', 42);

        public Document()
        {
        }

        public abstract string Name { get; }

        /// <summary>
        /// Subclasses override the three parts rather than this method. A subclass that overrides
        /// this method, as the drawer document does, drops the reset, the code table and the cut.
        /// </summary>
        public virtual byte[] GetBytes()
        {
            return new ByteCollection(Encoding)
                .AddRange(EscPosPrinter.InitPrinter)
                .AddRange(EscPosPrinter.SetCharacterCodeTable(CharacterCodeTables.PC852))
                .AddRange(GetHeader())
                .AddRange(GetBody())
                .AddRange(GetFooter())
                .GetBytes();
        }

        protected virtual IEnumerable<byte> GetHeader() => new byte[0];

        protected virtual IEnumerable<byte> GetBody() => new byte[0];

        /// <summary>
        /// Feeds six lines and then makes a partial cut; every document that keeps this default
        /// ends this way.
        /// </summary>
        protected virtual IEnumerable<byte> GetFooter()
        {
            return new ByteCollection(Encoding)
                .AddRange(EscPosPrinter.FeedLines(6))
                .AddRange(EscPosPrinter.PaperCut(PaperCutMode.PartialCut))
                .GetBytes();
        }

        /// <summary>
        /// Prints a separator, then the title centred in double-strike between blank lines.
        /// Alignment and double-strike are reset before the trailing blank line, so text after the
        /// banner prints left-aligned and normal. An empty title throws ArgumentNullException, just
        /// as null does.
        /// </summary>
        protected IEnumerable<byte> GetCenteredTitleHeader(string title)
        {
            if (string.IsNullOrEmpty(title))
            {
                throw new ArgumentNullException("title");
            }

            return new ByteCollection(Encoding)
                .AddLine(Separator)
                .AddRange(EscPosPrinter.SetTextAlignment(TextAlignment.Center))
                .AddRange(EscPosPrinter.SetDoubleStrikeMode(true))
                .AddLine()
                .AddLine(title)
                .AddRange(EscPosPrinter.SetTextAlignment(TextAlignment.Left))
                .AddRange(EscPosPrinter.SetDoubleStrikeMode(false))
                .AddLine()
                .GetBytes();
        }

        /// <summary>
        /// Builds one 42-column line: the record number right-aligned in 4 columns, a slash, the
        /// daily sales report number left-aligned in 12 columns, then the close date. Record 7 of
        /// report 15 starts "Doklad:    7/15". Unlike GetDate, this line prints the close date
        /// without ToLocalTime.
        /// </summary>
        protected IEnumerable<byte> GetRecordHeader(IFiscalClosedRecordInfo recordInfo)
            => new ByteCollection(Encoding)
                .AddFormatLine(InvariantCulture, "Doklad: {0,4}{1}{2,-12} {3:dd.MM.yyyy HH:mm}", recordInfo.RecordNumber,
                    '/', recordInfo.DailySalesReportNumber, recordInfo.RecordCloseDate)
                .GetBytes();

        /// <summary>
        /// Maps the category number to a letter by its offset from 'A': category 1 gives 'A' and
        /// category 3 gives 'C'. The validity check runs first, so a category it rejects throws
        /// before the arithmetic.
        /// </summary>
        protected char GetVatCategorySymbol(byte vatCategory)
        {
            vatCategory.ThrowIfIsNotValidVatCategory();

            var index = vatCategory - 1;

            return (char)('A' + index);
        }

        /// <summary>
        /// Prints the column header, then one row per category with a non-zero gross amount, then
        /// the Spolu totals row. The totals row is printed even when every category row was
        /// skipped. A null summary throws ArgumentNullException.
        /// </summary>
        protected IEnumerable<byte> GetVatSummary(VatCategoriesSummary vatSummary)
        {
            if (vatSummary == null)
            {
                throw new ArgumentNullException("vatSummary");
            }

            var vatSection = new ByteCollection(Encoding)
                .AddLine(VatSummaryHeader);

            foreach (var vatCategorySummary in vatSummary)
            {
                if (vatCategorySummary.Amount.Amount == decimal.Zero)
                {
                    continue;
                }

                var vatCategory = vatCategorySummary.Category;

                // The columns are letter, rate with '%', base, VAT and gross. Category 2 at 20%
                // with base 10, VAT 2 and amount 12 prints B, 20%, 10.00, 2.00 and 12.00.
                vatSection.AddFormatLine(InvariantCulture, "{0,1} {1,2}% {2,11:N2} {3,11:N2} {4,12:N2}",
                    GetVatCategorySymbol(vatCategory),
                    vatCategorySummary.Rate,
                    vatCategorySummary.Base.Amount,
                    vatCategorySummary.Vat.Amount,
                    vatCategorySummary.Amount.Amount);
            }

            vatSection.AddFormatLine(InvariantCulture, "Spolu {0,11:N2} {1,11:N2} {2,12:N2}",
                vatSummary.TotalBase.Amount, vatSummary.TotalVat.Amount, vatSummary.TotalAmount.Amount);

            return vatSection.GetBytes();
        }

        protected IEnumerable<byte> GetCurrentDate(DateTime dateTime)
            => GetDate(dateTime, "Aktuálny dátum");

        /// <summary>
        /// Writes the title and a colon in a left-aligned 25-column field, then the date converted
        /// to local time, for 25+1+16 = 42 columns. ToLocalTime treats an Unspecified DateTime as
        /// UTC and leaves a Local one unchanged. A null or empty title throws.
        /// </summary>
        protected IEnumerable<byte> GetDate(DateTime dateTime, string title)
        {
            if (string.IsNullOrEmpty(title))
            {
                throw new ArgumentNullException("title");
            }

            return new ByteCollection(Encoding)
                .AddFormatLine(InvariantCulture, "{0,-25} {1:dd.MM.yyyy HH:mm}", title.Crop(23) + ":",
                    dateTime.ToLocalTime())
                .GetBytes();
        }

        /// <summary>
        /// Shared body for the sales reports, in this order: ticket count, VAT section label, VAT
        /// summary, negative-turnover block and cash-transfer block. Callers must pass a non-null
        /// report, because it is dereferenced directly.
        /// </summary>
        protected IEnumerable<byte> GetSalesReportBody(SalesReportBase salesReport)
            => new ByteCollection(Encoding)
                .AddRange(GetTicketsCount(salesReport))
                .AddRange(Document.VatSummarySection)
                .AddRange(GetVatSummary(salesReport.VatSummary))
                .AddRange(GetNegativeAmountsSummary(salesReport))
                .AddRange(GetCashTransferSummary(salesReport))
                .GetBytes();

        private IEnumerable<byte> GetTicketsCount(SalesReportBase salesReport)
            => new ByteCollection(Encoding)
                .AddFormatLine(InvariantCulture, "{0,-30} {1,11}", "Počet dokladov:", salesReport.TicketsCount)
                .GetBytes();

        /// <summary>
        /// The discount, negative, return and total amounts are multiplied by -1 before printing,
        /// so a stored -12.50 discount prints as 12.50. The invalid-document and cancellation rows
        /// always print count 0 and a zero amount in the report's currency.
        /// </summary>
        private IEnumerable<byte> GetNegativeAmountsSummary(SalesReportBase salesReport)
        {
            var currencyLabel = salesReport.CurrencyLabel;

            var zeroAmount = new Math.Money(decimal.Zero, currencyLabel);

            var discountAmount = salesReport.DiscountAmount * -1;
            var discountCount = salesReport.DiscountCount;

            var errorAmount = salesReport.NegativeAmount * -1;
            var errorCount = salesReport.NegativeCount;

            var returnedAmount = salesReport.ReturnAmount * -1;
            var returnedCount = salesReport.ReturnCount;

            var totalNegativeAmount = salesReport.TotalNegativeItemsAmount * -1;
            var totalNegativeCount = salesReport.TotalNegativeItemsCount;

            var invalidDocumentsAmount = zeroAmount;
            var invalidDocumentsCount = 0U;

            var cancelationsAmount = zeroAmount;
            var cancelationsCount = 0U;

            // Net rounding: 0.03 rounded up and 0.05 rounded down prints as -0.02. This row uses
            // the overload that has no count column.
            var roundingAmount = salesReport.RoundingUp - salesReport.RoundingDown;

            return new ByteCollection(Encoding)
                .AddLine(Document.NegativeTurnoversHeader)
                .AddRange(GetAmountLine("Zľava", discountCount, discountAmount))
                .AddRange(GetAmountLine("Záporné", errorCount, errorAmount))
                .AddRange(GetAmountLine("Vrátenie tovaru", returnedCount, returnedAmount))
                .AddRange(GetAmountLine("Záporný obrat spolu:", totalNegativeCount, totalNegativeAmount))
                .AddRange(GetAmountLine("Neplatné doklady:", invalidDocumentsCount, invalidDocumentsAmount))
                .AddRange(GetAmountLine("Storno:", cancelationsCount, cancelationsAmount))
                .AddRange(GetAmountLine("Zaokhrúhlenie:", roundingAmount))
                .GetBytes();
        }

        /// <summary>
        /// Prints the transfers header and one line with the transfer count and the balance,
        /// without a sign change.
        /// </summary>
        private IEnumerable<byte> GetCashTransferSummary(SalesReportBase salesReport)
        {
            var turnover = salesReport.CashTransfersBalance;
            var count = salesReport.CashTransfersCount;

            return new ByteCollection(Encoding)
                .AddLine(Document.CashTransfersHeader)
                .AddRange(GetAmountLine("Vklady a výbery", count, turnover))
                .GetBytes();
        }

        /// <summary>
        /// Writes a left-aligned 20-column description, a 5-column count, an 11-column amount with
        /// two decimals and a 3-column currency label, for 20+1+5+1+11+1+3 = 42 columns. A null or
        /// empty description throws ArgumentException.
        /// </summary>
        private IEnumerable<byte> GetAmountLine(string description, uint count, Math.Money amount)
        {
            if (string.IsNullOrEmpty(description))
            {
                throw new ArgumentException("Description must be provided");
            }

            return new ByteCollection(Encoding)
                .AddFormatLine(InvariantCulture, "{0,-20} {1,5} {2,11:N2} {3,3}", description.Crop(20), count,
                    amount.Amount, amount.CurrencyLabel.Crop(3))
                .GetBytes();
        }

        /// <summary>
        /// Same layout without the count column, 26+1+11+1+3 = 42 columns. Both overloads put 27
        /// characters before the amount, so the amounts and currencies line up with those of the
        /// counted rows.
        /// </summary>
        protected IEnumerable<byte> GetAmountLine(string description, Math.Money amount)
        {
            if (string.IsNullOrEmpty(description))
            {
                throw new ArgumentException("Description must be provided");
            }

            return new ByteCollection(Encoding)
                .AddFormatLine(InvariantCulture, "{0,-26} {1,11:N2} {2,3}", description.Crop(26), amount.Amount,
                    amount.CurrencyLabel.Crop(3))
                .GetBytes();
        }
    }
}
