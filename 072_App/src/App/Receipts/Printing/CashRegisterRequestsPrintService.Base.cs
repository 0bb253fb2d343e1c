/*
 * Renders a report of registration requests to a text printer: a header, the cash register code
 * and SWID with the print date, the active filter, an optional last location, then every request
 * in the context, and finally returns the finished document. PrintRequests is the entry point that
 * fixes this order, and each section helper writes lines through the one printer taken from the
 * job. Requests are dispatched by runtime type and, for receipts, by receipt type. Each receipt
 * layout is built from the same helpers for number, dates, items, tax, amount, references,
 * customer and QR code. Subclasses can replace only the header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Text;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Extensions;
using WellaLio.Core.Printing;
using App.Serialization;
using EscPosRendering;
using WellaLio;

namespace App.Receipts.Printing
{
    /// <summary>
    /// Every helper writes through the same printer instance, so lines appear in exactly the order
    /// the helpers are called.
    /// </summary>
    internal class RequestPrinter : PrintJob
    {
        private const string DateTimeFormat = "dd.MM.yyyy;HH:mm:ss";
        private const string DateFormat     = "dd.MM.yyyy";

        private readonly ITextPrinter         _printer;
        private readonly RequestsPrintContext _context;

        /// <summary>
        /// A null job throws; otherwise the formatter and context are read once here and kept for
        /// the instance's lifetime.
        /// </summary>
        public RequestPrinter(PrintJob2<RequestsPrintContext> job)
        {
            if (job == null) throw new ArgumentNullException(StringTable.GetString74());
            _printer = job.Formatter;
            _context = job.Context;
        }

        /// <summary>
        /// Protected so an overriding header writes to the same printer and context as the rest of
        /// the report.
        /// </summary>
        protected ITextPrinter Printer => _printer;

        protected RequestsPrintContext Context => _context;

        public PrintDocument PrintRequests()
        {
            ITextPrinter                       printer      = Printer;
            RequestsPrintContext               context      = Context;
            LocationRegistrationRequest?       lastLocation = context.LastLocation;
            IReadOnlyList<RegistrationRequest> requests     = context.Requests;
            // Initializing runs before anything is written, so output from an earlier use of the
            // same printer does not leak into this report.
            printer.InitializePrinter();
            PrintHeader();
            PrintCashRegisterIdentifiers();
            PrintFilter(context.Filter);
            // The last location is optional and, when present, comes before the request list,
            // separated by one feed.
            if (lastLocation is not null)
            {
                PrintLastLocation(lastLocation);
            }
            // With no requests, one centered line replaces the list so the report still has a
            // body.
            if (requests.Count > 0)
            {
                foreach (var request in requests)
                {
                    PrintRequest(request);
                }
            }
            else
            {
                printer.Feed();
                printer.Write(StringTable.GetString150(), TextFormat.None, TextAlignment.Center);
            }
            // Begin is called before Finish, and Finish produces the document this method returns.
            printer.Begin();
            return printer.Finish();
        }

        protected virtual void PrintHeader()
        {
            Printer.Write(StringTable.GetString151(), null, null);
        }

        private void PrintCashRegisterIdentifiers()
        {
            // Code and SWID are written through their explicit string conversions, and the print
            // date uses the same format as receipt issue dates.
            Printer.Write((string)Context.CashRegisterCode, null, null);
            Printer.Write((string)Context.SWID, null, null);
            PrintDate(Context.PrintDate);
        }

        private void PrintFilter(RegistrationFilter filter)
        {
            // A null filter throws before anything from it is written.
            if (filter is null) throw new ArgumentNullException(StringTable.GetString152());
            string       dateTimeFormat = StringTable.GetString153();
            string       dateFormat     = StringTable.GetString154();
            string       separator      = StringTable.GetString38();
            // Both ranges share the same format and separator strings, and each date bound is
            // formatted with the same pattern PrintDate uses.
            string?      date           = RangeFormatter.FormatRange<DateTimeOffset>(filter.Date, value => value.ToString(StringTable.GetString172()), dateTimeFormat, dateFormat, separator);
            string?      receiptNum     = RangeFormatter.FormatRange<ReceiptNumber>(filter.ReceiptNumber, value => value.ToString(), dateTimeFormat, dateFormat, separator);
            string       text           = StringTable.GetString37();
            // A null or empty range counts as absent. With only a receipt-number range the line is
            // prefix plus range. With both it is prefix, date, joiner, range. With neither only
            // the prefix is printed.
            if (!string.IsNullOrEmpty(date))
            {
                text += date;
            }
            if (!string.IsNullOrEmpty(receiptNum))
            {
                if (!string.IsNullOrEmpty(date))
                {
                    text += StringTable.GetString155();
                }
                text += receiptNum;
            }
            Printer.Write(text, null, null);
        }

        private void PrintLastLocation(LocationRegistrationRequest lastLocation)
        {
            if (lastLocation is null) throw new ArgumentNullException(StringTable.GetString156());
            Printer.Feed();
            PrintLocation(lastLocation);
        }

        private void PrintLocation(LocationRegistrationRequest locationRequest)
        {
            if (locationRequest is null) throw new ArgumentNullException(StringTable.GetString157());
            string place;
            var location     = locationRequest.Data.Location;
            var locationType = location.Type;
            // Address, GPS and Other are handled, and any other location type throws
            // NotSupportedException naming the type.
            switch (locationType)
            {
                case LocationType.Address:
                    var physialAddress = location.GetValueAsPhysicalAddress();
                    // An address becomes one line: street, separator, building number, a second
                    // separator, municipality.
                    place = physialAddress.StreetName + StringTable.GetString38() + physialAddress.BuildingNumber + StringTable.GetString158() + physialAddress.Municipality;
                    break;
                case LocationType.GPS:
                    // Reading .Value requires the coordinates to be present; latitude and
                    // longitude use the same numeric format and are joined by one separator.
                    var geoCoordinates = location.GetValueAsGeoCoordinates().Value;
                    place = geoCoordinates.Latitude.ToString(StringTable.GetString159())
                          + StringTable.GetString160() + geoCoordinates.Longitude.ToString(StringTable.GetString159());
                    break;
                case LocationType.Other:
                    // An Other location is printed as its raw string value.
                    place = (string)location.GetValueAsOther();
                    break;
                default:
                    throw new NotSupportedException(string.Format(StringTable.GetString161(), locationType));
            }
            Printer.Write(place, null, null);
        }

        private void PrintRequest(RegistrationRequest request)
        {
            if (request is null) throw new ArgumentNullException(StringTable.GetString162());
            ITextPrinter printer = Printer;
            // Three feeds separate each request from whatever was printed before it.
            printer.Feed();
            printer.Feed();
            printer.Feed();
            // A location request prints only its place. A request matching neither case prints
            // nothing after the feeds.
            switch (request)
            {
                case LocationRegistrationRequest locationRequest:
                    PrintLocation(locationRequest);
                    return;
                case ReceiptRegistrationRequest receiptRequest:
                {
                    ReceiptType receiptType = receiptRequest.Data.ReceiptType;
                    switch (receiptType)
                    {
                        case ReceiptType.CashRegister:
                            PrintCashRegisterReceipt(receiptRequest);
                            return;
                        case ReceiptType.Paragon:
                            PrintParagonReceipt(receiptRequest);
                            return;
                        // Invoice and invoice paragon share one layout.
                        case ReceiptType.Invoice:
                        case ReceiptType.InvoiceParagon:
                            PrintInvoiceReceipt(receiptRequest);
                            return;
                        case ReceiptType.Invalid:
                            PrintInvalidReceipt(receiptRequest);
                            return;
                        case ReceiptType.Deposit:
                            PrintReceiptWithText(receiptRequest, StringTable.GetString163());
                            return;
                        case ReceiptType.Withdraw:
                            PrintReceiptWithText(receiptRequest, StringTable.GetString164());
                            return;
                        default:
                            // A receipt type not listed here throws NotImplementedException naming
                            // the type.
                            throw new NotImplementedException(string.Format(StringTable.GetString165(), receiptType));
                    }
                }
            }
        }

        /// <summary>
        /// Full layout: number, issue date, item lines, tax summary, amount, references, customer,
        /// then the QR code.
        /// </summary>
        private void PrintCashRegisterReceipt(ReceiptRegistrationRequest receiptRequest)
        {
            if (receiptRequest is null) throw new ArgumentNullException(StringTable.GetString166());
            var receiptRequestData = receiptRequest.Data;
            PrintReceiptNumber(receiptRequestData);
            PrintIssueDate(receiptRequestData);
            PrintItems(receiptRequestData);
            PrintTaxSummary(receiptRequestData);
            PrintAmount(receiptRequestData);
            PrintReferences(receiptRequestData);
            PrintCustomer(receiptRequestData);
            PrintQrCode(receiptRequest);
        }

        /// <summary>
        /// No item lines or tax summary: the invoice number stands between issue date and amount.
        /// </summary>
        private void PrintInvoiceReceipt(ReceiptRegistrationRequest receiptRequest)
        {
            if (receiptRequest is null) throw new ArgumentNullException(StringTable.GetString166());
            var receiptRequestData = receiptRequest.Data;
            PrintReceiptNumber(receiptRequestData);
            PrintIssueDate(receiptRequestData);
            Printer.Write((string)receiptRequestData.InvoiceNumber, null, null);
            PrintAmount(receiptRequestData);
            PrintCustomer(receiptRequestData);
            PrintQrCode(receiptRequest);
        }

        /// <summary>
        /// A fixed marker line follows the number, and items, tax and amount are printed, but there
        /// are no references, customer or QR code.
        /// </summary>
        private void PrintInvalidReceipt(ReceiptRegistrationRequest receiptRequest)
        {
            if (receiptRequest is null) throw new ArgumentNullException(StringTable.GetString166());
            var receiptData = receiptRequest.Data;
            PrintReceiptNumber(receiptData);
            Printer.Write(StringTable.GetString167(), null, null);
            PrintIssueDate(receiptData);
            PrintItems(receiptData);
            PrintTaxSummary(receiptData);
            PrintAmount(receiptData);
        }

        /// <summary>
        /// Layout is number, issue date, the caller's label, then amount. A null or empty label
        /// throws.
        /// </summary>
        private void PrintReceiptWithText(ReceiptRegistrationRequest receiptRequest, string text)
        {
            if (receiptRequest is null) throw new ArgumentNullException(StringTable.GetString166());
            if (string.IsNullOrEmpty(text)) throw new ArgumentNullException(StringTable.GetString69());
            var receiptData = receiptRequest.Data;
            PrintReceiptNumber(receiptData);
            PrintIssueDate(receiptData);
            Printer.Write(text, null, null);
            PrintAmount(receiptData);
        }

        /// <summary>
        /// Unlike the cash register layout, the issue date comes late, after the optional paragon
        /// number, and a creation date in its own format precedes the QR code.
        /// </summary>
        private void PrintParagonReceipt(ReceiptRegistrationRequest receiptRequest)
        {
            if (receiptRequest is null) throw new ArgumentNullException(StringTable.GetString166());
            var receiptData = receiptRequest.Data;
            PrintReceiptNumber(receiptData);
            PrintItems(receiptData);
            PrintTaxSummary(receiptData);
            PrintAmount(receiptData);
            PrintReferences(receiptData);
            PrintCustomer(receiptData);
            if (receiptData.ParagonNumber.HasValue)
            {
                // Printed only when a paragon number exists, using the same format string as the
                // receipt number.
                Printer.Write(receiptData.ParagonNumber.Value.ToString(StringTable.GetString168()), null, null);
            }
            PrintIssueDate(receiptData);
            PrintCreateDate(receiptData.CreateDate);
            PrintQrCode(receiptRequest);
        }

        private void PrintReceiptNumber(ReceiptRegistrationRequestReceipt receiptData)
        {
            if (receiptData == null) throw new ArgumentNullException(StringTable.GetString110());
            var receiptNumber = receiptData.ReceiptNumber;
            Printer.Write(receiptNumber.ToString(StringTable.GetString168()), null, null);
        }

        private void PrintIssueDate(ReceiptRegistrationRequestReceipt receiptData)
        {
            if (receiptData == null) throw new ArgumentNullException(StringTable.GetString110());
            PrintDate(receiptData.IssueDate);
        }

        private void PrintItems(ReceiptRegistrationRequestReceipt receiptData)
        {
            if (receiptData == null) throw new ArgumentNullException(StringTable.GetString110());
            var    items  = receiptData.Items;
            // Quantity, VAT rate and price go through the printer's format provider so numbers
            // follow its culture. Price uses the same pattern as the amount line.
            var    format = Printer.FormatProvider;
            foreach (var receiptItem in items)
            {
                // One line per item in list order, so an empty list prints nothing.
                string text = string.Format(StringTable.GetString169(), receiptItem.Name, receiptItem.Quantity.ToString(format), receiptItem.VatRate.ToString(format), receiptItem.Price.ToString(StringTable.GetString170(), format));
                Printer.Write(text, null, null);
            }
        }

        private void PrintTaxSummary(ReceiptRegistrationRequestReceipt receiptData)
        {
            if (receiptData == null) throw new ArgumentNullException(StringTable.GetString110());
            var                            items      = receiptData.Items;
            // The summary always has basic, reduced and tax-free buckets. Only buckets whose rate
            // equals at least one item's VAT rate are printed, in that order. For example, items
            // at the basic and tax-free rates give two lines and the reduced bucket is skipped.
            var                            taxSummary = VatRatesTaxSummary.Create(items);
            IEnumerable<VatRateTaxSummary> vatRates   = new[] { taxSummary.BasicVat, taxSummary.ReducedVat, taxSummary.TaxFree };
            foreach (var vatRate in vatRates.Where(rate => items.Any(item => item.VatRate == rate.Rate)))
            {
                string text = string.Format(StringTable.GetString171(), vatRate.VatBase, vatRate.Rate, vatRate.VatAmount);
                Printer.Write(text, null, null);
            }
        }

        private void PrintAmount(ReceiptRegistrationRequestReceipt receiptData)
        {
            if (receiptData == null) throw new ArgumentNullException(StringTable.GetString110());
            // Uses the same price pattern and format provider as item prices, so totals and item
            // prices line up.
            Printer.Write(receiptData.Amount.ToString(StringTable.GetString170(), Printer.FormatProvider), null, null);
        }

        private void PrintReferences(ReceiptRegistrationRequestReceipt receiptData)
        {
            if (receiptData == null) throw new ArgumentNullException(StringTable.GetString110());
            // Only correction and returned items that carry a non-empty reference id qualify. Each
            // qualifying item prints its own line in item order, so repeated ids print repeatedly.
            var items = receiptData.Items.Where(item => !string.IsNullOrEmpty((string)item.ReferenceReceiptId) &&
                                                        (item.Type == ReceiptItemType.Correction || item.Type == ReceiptItemType.Returned));
            foreach (var item in items)
            {
                Printer.Write((string)item.ReferenceReceiptId, null, null);
            }
        }

        private void PrintCustomer(ReceiptRegistrationRequestReceipt receiptData)
        {
            if (receiptData == null) throw new ArgumentNullException(StringTable.GetString110());
            // The customer id is read only when a customer exists, and a line is printed only if
            // the id's string form is non-empty.
            CustomerId? customerId = receiptData.Customer?.Id;
            if (!string.IsNullOrEmpty((string)customerId))
            {
                Printer.Write((string)customerId, null, null);
            }
        }

        private void PrintQrCode(ReceiptRegistrationRequest receiptRequest)
        {
            if (receiptRequest is null) throw new ArgumentNullException(StringTable.GetString166());
            // The QR content is a receipt id built from the whole registration request and written
            // through the printer's ReceiptId overload.
            ReceiptId qrCode = ReceiptIdFactory.FromRegistrationRequest(receiptRequest);
            Printer.Write(qrCode);
        }

        private void PrintDate(DateTimeOffset date)
        {
            Printer.Write(date.ToString(StringTable.GetString172()), null, null);
        }

        /// <summary>
        /// The creation date uses a different format string from PrintDate, so on paragons it is
        /// printed differently from the issue date.
        /// </summary>
        private void PrintCreateDate(DateTimeOffset date)
        {
            Printer.Write(date.ToString(StringTable.GetString173()), null, null);
        }
    }
}
