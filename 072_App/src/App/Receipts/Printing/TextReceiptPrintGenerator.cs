/*
 * Renders a context of registration requests into a typed stream writer through one
 * IDocumentPrinter taken from the session. CreateWriter prepares the document and writes a title,
 * the register code, SWID and print date, a filter line and the optional last location. It then
 * writes one block per request and finishes the document, returning what BeginDocument yields.
 * Each request block is chosen by runtime type and, for receipts, by ReceiptType, and the per-type
 * methods combine the shared helpers in different orders, so the order of calls decides the
 * printed layout. The second namespace adds a printer with a different title, plus copy and
 * correction receipt printers built on ReceiptTextGenerator that override its header, identifier
 * and OKP hooks.
 */
using System;
using System.Linq;
using App.Resources;
using EscPosRendering;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Extensions;
using WellaLio.Core.Printing;
using Protocol;
using WellaLio;

namespace App.Receipts.Printing
{
    /// <summary>
    /// Serves both the typed and the untyped factory interface, and the explicit
    /// IWriterFactory.CreateWriter at the end forwards to the typed one.
    /// </summary>
    internal class RequestsDocumentPrinter<T> : ITypedWriterFactory<T>, IWriterFactory
        where T : IStreamWriter
    {
        private const string PrintTimeformat = "dd.MM.yyyy;HH:mm:ss";
        private const string LongDateFormat = "dd.MM.yyyy";

        private readonly IDocumentPrinter<T> _writer;
        private readonly RequestsPrintContext _context;

        /// <summary>
        /// A null session throws; otherwise the builder and context are captured once and shared by
        /// every helper, so all writes of one instance go into the same document.
        /// </summary>
        public RequestsDocumentPrinter(PrintSession<RequestsPrintContext, T> session)
        {
            if (session == null)
                throw new ArgumentNullException(StringTable.GetString32());

            _writer = session.Builder;
            _context = session.Context;
        }

        /// <summary>
        /// Protected accessors let subclasses such as TitledRequestsPrinter write into the same
        /// builder and read the same context.
        /// </summary>
        protected IDocumentPrinter<T> GetWriter()
        {
            return _writer;
        }

        protected RequestsPrintContext GetContext()
        {
            return _context;
        }

        /// <summary>
        /// A null Filter makes AddReceiptInfo throw after the title and company lines are already
        /// written, and an unsupported location or receipt type throws partway through the request
        /// loop.
        /// </summary>
        public T CreateWriter()
        {
            var printer = GetWriter();
            var context = GetContext();
            var lastLocationRequest = context.LastLocation;
            var requests = context.Requests;

            // The builder is prepared before the first write and finished after the last, and the
            // returned writer comes from BeginDocument only after FinishDocument.
            printer.PrepareDocument();
            PrintTitle();

            AddCompanyInfo();
            AddReceiptInfo(context.Filter);
            // The location block is optional; when LastLocation is null, neither its cut nor its
            // line is written.
            if (lastLocationRequest != null)
            {
                AddLocationInfo(lastLocationRequest);
            }

            // With zero requests, the request blocks are replaced by a single cut and one centered
            // message line.
            if (requests.Count > 0)
            {
                foreach (var request in requests)
                {
                    AddRequestInfo(request);
                }
            }
            else
            {
                printer.CutPaper();
                printer.WriteText(StringTable.GetString183(), default(TextFormats), TextAlignment.Center);
            }

            printer.FinishDocument();

            return printer.BeginDocument();
        }

        /// <summary>
        /// Subclasses override this hook to change only the first line; everything after it stays
        /// the same.
        /// </summary>
        protected virtual void PrintTitle()
        {
            GetWriter().WriteText(StringTable.GetString184(), null, null);
        }

        private void AddCompanyInfo()
        {
            var context = GetContext();
            GetWriter().WriteText((string)context.CashRegisterCode, null, null);
            GetWriter().WriteText((string)context.SWID, null, null);
            AddDateTime(context.PrintDate);
        }

        /// <summary>
        /// Produces one line: a fixed prefix, then the date range text, then a separator only when
        /// both ranges are present, then the receipt number range. With dates only it is prefix
        /// plus dates, with numbers only it is prefix plus numbers with no separator, and with
        /// neither it is the prefix alone.
        /// </summary>
        private void AddReceiptInfo(RegistrationFilter filter)
        {
            if (filter == null)
                throw new ArgumentNullException(StringTable.GetString185());

            var lowest = StringTable.GetString186();
            var highest = StringTable.GetString187();
            var and = StringTable.GetString63();
            // LocalDateTime moves each bound into the machine's local zone before formatting, so
            // the printed dates depend on the local time zone.
            var dateLowest = RangeFormatter.FormatRange<DateTimeOffset>(filter.Date, d => d.LocalDateTime.ToInvariantString(StringTable.GetString202()), lowest, highest, and);
            var receiptNumbersLowest = RangeFormatter.FormatRange<ReceiptNumber>(filter.ReceiptNumber, r => r.ToString(), lowest, highest, and);
            var eetFilterText = StringTable.GetString34();
            if (!string.IsNullOrEmpty(dateLowest))
            {
                eetFilterText += dateLowest;
            }

            if (!string.IsNullOrEmpty(receiptNumbersLowest))
            {
                if (!string.IsNullOrEmpty(dateLowest))
                    eetFilterText += StringTable.GetString140();

                eetFilterText += $"{receiptNumbersLowest}";
            }

            GetWriter().WriteText(eetFilterText, null, null);
        }

        /// <summary>
        /// Adds a cut before the location line; AddRequestInfo calls the internal method directly
        /// because it makes its own cuts first.
        /// </summary>
        private void AddLocationInfo(LocationRegistrationRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(StringTable.GetString188());

            GetWriter().CutPaper();
            AddLocationInfoInternal(request);
        }

        /// <summary>
        /// Only Address, GPS and Other can be printed; any new location type throws here and stops
        /// the whole document.
        /// </summary>
        private void AddLocationInfoInternal(LocationRegistrationRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(StringTable.GetString189());

            string location;
            // The location Type decides which typed getter is read below, so each case reads only
            // the value that matches its type.
            var data = request.Data.Location;
            var type = data.Type;

            switch (type)
            {
                case LocationType.Address:
                    var v = data.GetValueAsPhysicalAddress();
                    // The address is joined from street name, a separator, building number,
                    // another separator and municipality, all on one line.
                    location = v.StreetName + StringTable.GetString63() + v.BuildingNumber + StringTable.GetString190() + v.Municipality;
                    break;
                case LocationType.GPS:
                    var gps = data.GetValueAsGeoCoordinates().Value;
                    // Latitude and longitude use the same invariant format string, joined by a
                    // separator string.
                    location = gps.Latitude.ToInvariantString(StringTable.GetString191()) + StringTable.GetString192() + gps.Longitude.ToInvariantString(StringTable.GetString191());
                    break;
                case LocationType.Other:
                    location = (string)data.GetValueAsOther();
                    break;
                default:
                    throw new NotSupportedException(string.Format(StringTable.GetString193(), type));
            }

            GetWriter().WriteText(location, null, null);
        }

        /// <summary>
        /// Each request starts with three cuts. A location request prints only its location line, a
        /// receipt is dispatched by ReceiptType, and a request that is neither writes only the
        /// cuts.
        /// </summary>
        private void AddRequestInfo(RegistrationRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(StringTable.GetString194());

            var printer = GetWriter();
            printer.CutPaper();
            printer.CutPaper();
            printer.CutPaper();

            if (request is LocationRegistrationRequest lr)
            {
                AddLocationInfoInternal(lr);
                return;
            }

            if (request is ReceiptRegistrationRequest rr)
            {
                // Deposit and Withdraw share AddTitleAndNormal and differ only in the title
                // string, while any other unlisted type throws NotImplementedException.
                var receiptType = rr.Data.ReceiptType;
                switch (receiptType)
                {
                    case ReceiptType.CashRegister:
                        AddNormal(rr);
                        return;
                    case ReceiptType.Paragon:
                        AddParagon(rr);
                        return;
                    case ReceiptType.Invoice:
                        AddInvoice(rr);
                        return;
                    case ReceiptType.InvoiceParagon:
                        AddInvoiceParagon(rr);
                        return;
                    case ReceiptType.Invalid:
                        AddInvalid(rr);
                        return;
                    case ReceiptType.Deposit:
                        AddTitleAndNormal(rr, StringTable.GetString90());
                        return;
                    case ReceiptType.Withdraw:
                        AddTitleAndNormal(rr, StringTable.GetString97());
                        return;
                    default:
                        throw new NotImplementedException(string.Format(StringTable.GetString195(), receiptType));
                }
            }
        }

        /// <summary>
        /// Writes the full layout in this order: number, issue date, items, tax summary, total,
        /// reference ids, customer, then the receipt identifier block.
        /// </summary>
        private void AddNormal(ReceiptRegistrationRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(StringTable.GetString196());

            var data = request.Data;
            AddReceiptNumber(data);
            AddIssueDate(data);
            AddItems(data);
            AddTaxSummary(data);
            AddTotal(data);
            AddReferenceReceiptIds(data);
            AddCustomer(data);
            AddReceiptId(request);
        }

        /// <summary>
        /// Writes no items or tax summary; the invoice number line sits between the issue date and
        /// the total.
        /// </summary>
        private void AddInvoice(ReceiptRegistrationRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(StringTable.GetString196());

            var data = request.Data;
            AddReceiptNumber(data);
            AddIssueDate(data);
            GetWriter().WriteText((string)data.InvoiceNumber, null, null);
            AddTotal(data);
            AddCustomer(data);
            AddReceiptId(request);
        }

        /// <summary>
        /// Unlike AddNormal, the issue date comes late, after the optional paragon number, and is
        /// followed by the creation date.
        /// </summary>
        private void AddInvoiceParagon(ReceiptRegistrationRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(StringTable.GetString196());

            var data = request.Data;
            AddReceiptNumber(data);
            GetWriter().WriteText((string)data.InvoiceNumber, null, null);
            AddTotal(data);
            AddCustomer(data);
            if (data.ParagonNumber.HasValue)
            {
                GetWriter().WriteText(data.ParagonNumber.Value.ToInvariantString(StringTable.GetString197()), null, null);
            }
            AddIssueDate(data);
            // CreateDate is read through RegistrationRequestData, so data must convert to that
            // type at run time.
            AddCreateDate(((RegistrationRequestData)data).CreateDate);
            AddReceiptId(request);
        }

        /// <summary>
        /// Prints a fixed marker line after the number and omits references, customer and the
        /// receipt identifier.
        /// </summary>
        private void AddInvalid(ReceiptRegistrationRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(StringTable.GetString196());

            var data = request.Data;
            AddReceiptNumber(data);
            GetWriter().WriteText(StringTable.GetString198(), null, null);
            AddIssueDate(data);
            AddItems(data);
            AddTaxSummary(data);
            AddTotal(data);
        }

        /// <summary>
        /// A null or empty title throws ArgumentNullException; the title line sits between the
        /// issue date and the total.
        /// </summary>
        private void AddTitleAndNormal(ReceiptRegistrationRequest request, string title)
        {
            if (request == null)
                throw new ArgumentNullException(StringTable.GetString196());
            if (string.IsNullOrEmpty(title))
                throw new ArgumentNullException(StringTable.GetString110());

            var data = request.Data;
            AddReceiptNumber(data);
            AddIssueDate(data);
            GetWriter().WriteText(title, null, null);
            AddTotal(data);
        }

        /// <summary>
        /// Same body as AddNormal, but the issue date moves to the end, after the optional paragon
        /// number, and is followed by the creation date.
        /// </summary>
        private void AddParagon(ReceiptRegistrationRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(StringTable.GetString196());

            var data = request.Data;
            AddReceiptNumber(data);
            AddItems(data);
            AddTaxSummary(data);
            AddTotal(data);
            AddReferenceReceiptIds(data);
            AddCustomer(data);
            if (data.ParagonNumber.HasValue)
            {
                GetWriter().WriteText(data.ParagonNumber.Value.ToInvariantString(StringTable.GetString197()), null, null);
            }
            AddIssueDate(data);
            AddCreateDate(((RegistrationRequestData)data).CreateDate);
            AddReceiptId(request);
        }

        private void AddReceiptNumber(ReceiptRegistrationRequestReceipt request)
        {
            if (request == null)
                throw new ArgumentNullException(StringTable.GetString146());

            var number = request.ReceiptNumber;
            GetWriter().WriteText(number.ToInvariantString(StringTable.GetString197()), null, null);
        }

        private void AddIssueDate(ReceiptRegistrationRequestReceipt request)
        {
            if (request == null)
                throw new ArgumentNullException(StringTable.GetString146());

            AddDateTime(request.IssueDate);
        }

        /// <summary>
        /// Each item becomes one formatted line of name, quantity, VAT rate and price. Quantity and
        /// rate use the writer's FormatProvider with default formatting, while price also uses the
        /// table's numeric format. An empty item list writes nothing.
        /// </summary>
        private void AddItems(ReceiptRegistrationRequestReceipt request)
        {
            if (request == null)
                throw new ArgumentNullException(StringTable.GetString146());

            var items = request.Items;
            var currentCultureInfo = GetWriter().FormatProvider;
            foreach (var item in items)
            {
                var v = string.Format(StringTable.GetString199(),
                    item.Name,
                    item.Quantity.ToString(currentCultureInfo),
                    item.VatRate.ToString(currentCultureInfo),
                    item.Price.ToString(StringTable.GetString200(), currentCultureInfo));
                GetWriter().WriteText(v, null, null);
            }
        }

        /// <summary>
        /// VatRatesTaxSummary.Create builds three buckets, and a bucket is printed only if at least
        /// one item has exactly its rate. For example, if every item has the reduced rate, only the
        /// ReducedVat line appears; the printed order is always basic, reduced, then tax free.
        /// </summary>
        private void AddTaxSummary(ReceiptRegistrationRequestReceipt request)
        {
            if (request == null)
                throw new ArgumentNullException(StringTable.GetString146());

            var items = request.Items;
            var summary = VatRatesTaxSummary.Create(items);
            var taxSummaries = new[] { summary.BasicVat, summary.ReducedVat, summary.TaxFree };
            foreach (var item in taxSummaries.Where(x => items.Any(i => i.VatRate == x.Rate)))
            {
                // string.Format is given no provider here, so these numbers follow the current
                // culture rather than the writer's FormatProvider.
                var v = string.Format(StringTable.GetString201(), item.VatBase, item.Rate, item.VatAmount);
                GetWriter().WriteText(v, null, null);
            }
        }

        private void AddTotal(ReceiptRegistrationRequestReceipt request)
        {
            if (request == null)
                throw new ArgumentNullException(StringTable.GetString146());

            // The total uses the same format string and provider as the item prices, so the
            // amounts line up in style.
            GetWriter().WriteText(request.Amount.ToString(StringTable.GetString200(), GetWriter().FormatProvider), null, null);
        }

        private void AddReferenceReceiptIds(ReceiptRegistrationRequestReceipt request)
        {
            if (request == null)
                throw new ArgumentNullException(StringTable.GetString146());

            // Only correction and returned items with a non-empty reference are listed, one line
            // each in item order. Duplicate references are printed again.
            var item = request.Items.Where(x => !string.IsNullOrEmpty((string)x.ReferenceReceiptId) && (x.Type == ReceiptItemType.Correction || x.Type == ReceiptItemType.Returned));
            foreach (var i in item)
            {
                GetWriter().WriteText((string)i.ReferenceReceiptId, null, null);
            }
        }

        private void AddCustomer(ReceiptRegistrationRequestReceipt request)
        {
            if (request == null)
                throw new ArgumentNullException(StringTable.GetString146());

            // A null Customer yields a null id, and the line is written only for a non-empty id.
            var customerId = request.Customer?.Id;
            if (!string.IsNullOrEmpty((string)customerId))
            {
                GetWriter().WriteText((string)customerId, null, null);
            }
        }

        private void AddReceiptId(ReceiptRegistrationRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(StringTable.GetString196());

            // The identifier is built from the whole request and written as a nested document
            // through WriteDocument, not as a text line.
            var receiptId = EscPosRendering.ReceiptIdFactory.Create(request);
            GetWriter().WriteDocument(receiptId);
        }

        /// <summary>
        /// Used for the print date and every issue date. Creation dates use a separate format in
        /// AddCreateDate.
        /// </summary>
        private void AddDateTime(DateTimeOffset dateTime)
        {
            GetWriter().WriteText(dateTime.ToInvariantString(StringTable.GetString202()), null, null);
        }

        private void AddCreateDate(DateTimeOffset createDate)
        {
            GetWriter().WriteText(createDate.ToInvariantString(StringTable.GetString203()), null, null);
        }

        IStreamWriter IWriterFactory.CreateWriter()
        {
            return CreateWriter();
        }
    }
}

namespace EscPosRendering
{
    using App.Receipts.Printing;

    /// <summary>
    /// Differs from the base only in the first line written by PrintTitle.
    /// </summary>
    internal class TitledRequestsPrinter<T> : RequestsDocumentPrinter<T>
        where T : IStreamWriter
    {
        public TitledRequestsPrinter(PrintSession<RequestsPrintContext, T> session)
            : base(session)
        {
        }

        protected override void PrintTitle()
        {
            GetWriter().WriteText(StringTable.GetString95(), null, null);
        }
    }

    /// <summary>
    /// Converts the copy session into a receipt print context through ToPrintContext, replaces the
    /// header with one centered line, and prints neither the receipt identifier nor the OKP, since
    /// both overrides are empty.
    /// </summary>
    internal sealed class ReceiptCopyPrinter<T> : CorrectionReceiptPrinter<T>
        where T : IStreamWriter
    {
        public ReceiptCopyPrinter(PrintSession<ReceiptCopyPrintContext, T> session)
            : base(ReceiptContextExtensions.ToPrintContext(session))
        {
        }

        protected override void PrintHeader(ReceiptPrintContext context)
        {
            GetPrinter().WriteLine(StringTable.GetString86(), null, TextAlignment.Center);
        }

        protected override void PrintReceiptIdentifier(ReceiptPrintContext context)
        {
        }

        protected override void PrintOkp(OKP okp)
        {
        }
    }

    internal class CorrectionReceiptPrinter<T> : ReceiptTextGenerator<T>
        where T : IStreamWriter
    {
        private readonly string _receiptTitle;

        /// <summary>
        /// The constructor throws ArgumentException for any receipt type other than Withdraw, and
        /// the title is fixed once here and returned by GetTitle.
        /// </summary>
        public CorrectionReceiptPrinter(PrintSession<ReceiptPrintContext, T> session)
            : base(session)
        {
            if (session.Context.Request.Data.ReceiptType != ReceiptType.Withdraw)
                throw new ArgumentException(StringTable.GetString96(), StringTable.GetString32());

            _receiptTitle = StringTable.GetString97();
        }

        protected override string GetTitle()
        {
            return _receiptTitle;
        }
    }
}
