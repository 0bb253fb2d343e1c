/*
 * Lays out a cash-register receipt on an ESC/POS-style builder and returns the writer for it. Two
 * static Create factories pick a concrete printer from the request's ReceiptType, one for
 * originals and one for copies. CreateWriter then runs a fixed sequence of virtual Print* steps
 * that subclasses can override. In order these are header, identity, registration numbers, header
 * text, items, total, VAT summary, rounding, payments, customer, barcode, identifier, OKP and
 * footer. All steps write through the shared builder from GetPrinter() and read the context and
 * settings captured in the constructor.
 */
using App.Resources;
using EscPosRendering;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using WellaLio.Core.Printing.Models;
using WellaLio.Infrastructure.Printing.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using WellaLio;

namespace App.Receipts.Printing
{
    /// <summary>
    /// Abstract base for every receipt layout; TDocument must be an IStreamWriter so the typed
    /// writer can also be handed out through the untyped IWriterFactory.
    /// </summary>
    abstract class ReceiptPrinterBase<TDocument> : PrintDocumentBase<TDocument>, ITypedWriterFactory<TDocument>, IWriterFactory
        where TDocument : IStreamWriter
    {
        /// <summary>
        /// Print context taken from the session once at construction; every Print* step that needs
        /// request or registration data reads it from here.
        /// </summary>
        private readonly ReceiptPrintContext context;
        /// <summary>
        /// Printer settings from the same session; PrintIdBarcode reads PrintReceiptIdBarcode from
        /// it to decide on the barcode and the cut after it.
        /// </summary>
        private readonly PrinterSettings settings;
        /// <summary>
        /// Label for the total line, read once in the constructor; subclasses change it by
        /// overriding GetTitle rather than this field.
        /// </summary>
        private readonly string title;

        /// <summary>
        /// The null-conditional in the base call means building the argument does not itself
        /// dereference a null session before the explicit check below.
        /// </summary>
        public ReceiptPrinterBase(PrintSession<ReceiptPrintContext, TDocument> dataProvider)
            : base(dataProvider?.Builder)
        {
            if (dataProvider == null)
            {
                throw new ArgumentNullException(StringTable.GetString32());
            }
            this.context = dataProvider.Context;
            this.settings = dataProvider.Settings;

            this.title = StringTable.GetString142();
        }

        protected ReceiptPrintContext GetContext() => this.context;

        protected PrinterSettings GetSettings() => this.settings;

        /// <summary>
        /// Virtual so derived printers can replace the word that prefixes the total in PrintTotal.
        /// </summary>
        protected virtual string GetTitle() => this.title;

        /// <summary>
        /// Picks the printer for an original receipt. Invoice and InvoiceParagon share one layout, Invalid
        /// is printed with the training layout, and any other type throws NotSupportedException.
        /// </summary>
        public static ReceiptPrinterBase<TDocument> Create(PrintSession<ReceiptPrintContext, TDocument> dataProvider)
        {
            if (dataProvider == null)
            {
                throw new ArgumentNullException(StringTable.GetString32());
            }
            // Dispatch depends only on ReceiptType; CashRegister and Paragon share the sale
            // layout, and Withdraw gets the correction printer.
            switch (dataProvider.Context.Request.Data.ReceiptType)
            {
                case ReceiptType.CashRegister:
                case ReceiptType.Paragon:
                {
                    return new SalePrinter<TDocument>(dataProvider);
                }
                case ReceiptType.Deposit:
                {
                    return new DepositPrinter<TDocument>(dataProvider);
                }
                case ReceiptType.Withdraw:
                {
                    return new CorrectionReceiptPrinter<TDocument>(dataProvider);
                }
                case ReceiptType.Invoice:
                case ReceiptType.InvoiceParagon:
                {
                    return new ReturnPrinter<TDocument>(dataProvider);
                }
                case ReceiptType.Invalid:
                {
                    return new TrainingPrinter<TDocument>(dataProvider);
                }
                default:
                {
                    throw new NotSupportedException(StringTable.GetString143());
                }
            }
        }

        /// <summary>
        /// Copy counterpart of the factory above. Withdraw copies use the generic
        /// ReceiptCopyPrinter.
        /// </summary>
        public static ReceiptPrinterBase<TDocument> Create(PrintSession<ReceiptCopyPrintContext, TDocument> dataProvider)
        {
            if (dataProvider == null)
            {
                throw new ArgumentNullException(StringTable.GetString32());
            }
            // Same mapping as the original-receipt factory, each branch returning the copy variant
            // of the matching printer class.
            switch (dataProvider.Context.Request.Data.ReceiptType)
            {
                case ReceiptType.CashRegister:
                case ReceiptType.Paragon:
                {
                    return new SaleCopyPrinter<TDocument>(dataProvider);
                }
                case ReceiptType.Deposit:
                {
                    return new DepositCopyPrinter<TDocument>(dataProvider);
                }
                case ReceiptType.Withdraw:
                {
                    return new ReceiptCopyPrinter<TDocument>(dataProvider);
                }
                case ReceiptType.Invoice:
                case ReceiptType.InvoiceParagon:
                {
                    return new ReturnCopyPrinter<TDocument>(dataProvider);
                }
                case ReceiptType.Invalid:
                {
                    return new TrainingCopyPrinter<TDocument>(dataProvider);
                }
                default:
                {
                    throw new NotSupportedException(StringTable.GetString143());
                }
            }
        }

        /// <summary>
        /// Order matters: PrepareDocument must come first and FinishDocument last, and each section
        /// appears on paper in the order of the calls below.
        /// </summary>
        public TDocument CreateWriter()
        {
            var context = this.GetContext();

            var registrationRequest = context.Request.Data;
            var taxPayer = context.Identity.IsTaxPayer;

            this.GetPrinter().PrepareDocument();

            this.PrintHeader(context);

            this.PrintIdentity(context.Identity);
            this.PrintRegistrationInformation(registrationRequest);

            var header = registrationRequest.HeaderText;
            // The header text block is skipped when it is null or empty, so only non-empty text
            // reaches the renderer.
            if (!string.IsNullOrEmpty((string)header))
            {
                this.PrintText(header, PrintFontStyles.RemovePageBreak | PrintFontStyles.RemoveQrCode);
            }

            var items = registrationRequest.Items;
            // Items are printed only when the list has at least one entry, which also avoids
            // printing the column header for an empty receipt.
            if (items != null && items.Count > 0)
            {
                this.PrintItems(items, taxPayer);
            }

            // The total line is printed unconditionally, even when there are no items.
            this.PrintTotal(registrationRequest.Amount);

            // Only tax payers get the VAT table, and it requires a non-null item list; an empty
            // list still reaches PrintVatSummary, which then prints nothing because no rate
            // matches any item.
            if (items != null && taxPayer)
            {
                var summary = VatRatesTaxSummary.Create(items);
                this.PrintVatSummary(items, summary);
            }

            // PrintRounding returns early on a zero amount, so no rounding line appears in that
            // case.
            this.PrintRounding(registrationRequest.RoundingAmount);

            var payments = registrationRequest.Payments;
            if (payments != null && payments.Count > 0)
            {
                this.PrintPayments(payments);
            }

            var customer = registrationRequest.Customer;
            if (customer != null)
            {
                this.PrintCustomer(customer);
            }

            // These three steps always run; PrintOkp throws if the request carries no OKP.
            this.PrintIdBarcode(context);
            this.PrintReceiptIdentifier(context);
            this.PrintOkp(context.Request.Data.OKP);

            var footer = registrationRequest.FooterText;
            // A non-empty footer is separated from the body by a paper cut before it is rendered.
            if (!string.IsNullOrEmpty((string)footer))
            {
                this.GetPrinter().CutPaper();
                this.PrintText(footer, PrintFontStyles.None);
            }

            this.GetPrinter().FinishDocument();
            // The writer returned here comes from BeginDocument, which is called right after
            // FinishDocument has closed the receipt.
            return this.GetPrinter().BeginDocument();
        }

        /// <summary>
        /// Writes up to two centred banner lines: one when the receipt is not registered, and one
        /// when the request is flagged as Paragon.
        /// </summary>
        protected virtual void PrintHeader(ReceiptPrintContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(StringTable.GetString32());
            }

            if (!context.IsRegistered)
            {
                this.GetPrinter().WriteLine(StringTable.GetString144(), default(TextFormats?), TextAlignment.Center);
            }

            if (context.Request.Data.Paragon)
            {
                this.GetPrinter().WriteLine(StringTable.GetString145(), default(TextFormats?), TextAlignment.Center);
            }
        }

        /// <summary>
        /// Prints the receipt number and creation date as a two-column line; a second line with the
        /// paragon number and issue date follows only for Paragon requests whose ParagonNumber is
        /// set.
        /// </summary>
        private void PrintRegistrationInformation(ReceiptRegistrationRequestReceipt registrationRequest)
        {
            if (registrationRequest == null)
            {
                throw new ArgumentNullException(StringTable.GetString146());
            }
            var builder = this.GetPrinter();
            var format = builder.FormatProvider;

            var receiptNumber = registrationRequest.ReceiptNumber;
            var createDate = registrationRequest.CreateDate;
            var line1Text = string.Format(format, StringTable.GetString147(), receiptNumber);
            var line1Value = string.Format(format, StringTable.GetString148(), createDate);

            builder.WriteColumns(line1Text, line1Value);

            if (registrationRequest.Paragon)
            {
                var paragonNumber = registrationRequest.ParagonNumber;
                if (paragonNumber != null)
                {
                    var issueDate = registrationRequest.IssueDate;
                    var line2Text = string.Format(format, StringTable.GetString149(), paragonNumber.Value);
                    // The same date pattern as the first line is reused, so both dates are
                    // formatted alike.
                    var line2Value = string.Format(format, StringTable.GetString148(), issueDate);

                    builder.WriteColumns(line2Text, line2Value);
                }
            }
        }

        /// <summary>
        /// Thin wrapper so every free-text block goes through ReceiptTextRenderer with the current
        /// builder and the given style flags.
        /// </summary>
        protected void PrintText(ReceiptText i, PrintFontStyles format)
        {
            ReceiptTextRenderer.Render(i, this.GetPrinter(), format);
        }

        /// <summary>
        /// Prints a column header whose right caption depends on taxPayer, then delegates each row
        /// to the overridable PrintItem in list order.
        /// </summary>
        protected virtual void PrintItems(IReadOnlyList<ReceiptItem> items, bool taxPayer)
        {
            if (items == null)
            {
                throw new ArgumentNullException(StringTable.GetString150());
            }

            if (items.Count == 0)
            {
                return;
            }

            // Passed as the filler character between the two header captions in WriteColumns.
            const char productColumnWidth = '-';
            var ItemId = taxPayer ? StringTable.GetString152() : StringTable.GetString151();

            var builder = this.GetPrinter();
            builder.WriteColumns(StringTable.GetString71(), productColumnWidth, ItemId);

            foreach (var item in items)
            {
                this.PrintItem(item, taxPayer);
            }
        }

        /// <summary>
        /// Each item becomes one two-column row, with the name on the left and the formatted
        /// quantity, price, amount and VAT code on the right. Optional wrapped lines for the
        /// description, the reference receipt and the voucher number follow it.
        /// </summary>
        protected virtual void PrintItem(ReceiptItem i, bool taxPayer)
        {
            if (i == null)
            {
                throw new ArgumentNullException(StringTable.GetString153());
            }

            var builder = this.GetPrinter();
            var format = builder.FormatProvider;

            var name = i.Name;
            var quantity = i.Quantity;
            var vat = VatRateExtensions.ToVatRateCode(i.VatRate);
            var amount = i.Price;
            var price = i.UnitPrice;
            var referenceReceiptId = i.ReferenceReceiptId;
            var voucherNumber = i.VoucherNumber;

            // Returned-item and returned-container lines have the sign of the quantity flipped and
            // the unit price made absolute, so both print without a minus.
            bool isRefund = (i.Type == ReceiptItemType.Returned || i.Type == ReceiptItemType.ReturnedContainer);
            // For refunds the quantity is formatted from its negated amount and unit, for example
            // an amount of -2 prints as 2; other items use the quantity's own ToString.
            var serial = isRefund ? string.Format(format, StringTable.GetString154(), -quantity.Amount, quantity.Unit) : quantity.ToString(format);
            price = isRefund ? (UnitPriceAmount)Math.Abs((decimal)price) : price;

            // A single discount uses its own pattern. Any other quantity uses the normal item
            // pattern.
            bool giftCard = (i.Type == ReceiptItemType.Discount && quantity.Amount == 1);
            // Four patterns in total: tax payer or not, crossed with the single-discount case.
            var pattern = taxPayer
                ? (giftCard ? StringTable.GetString156() : StringTable.GetString155())
                : (giftCard ? StringTable.GetString158() : StringTable.GetString157());

            // The unit price text is cut to at most 9 characters so it fits its slot in the
            // pattern.
            var description = StringWrapExtensions.Truncate(price.ToString(StringTable.GetString159(), builder.FormatProvider), 9u);

            var productName = string.Format(format, pattern, serial, description, amount, vat);
            // TrimStart removes any leading padding the pattern produced, so the right column
            // starts at its first visible character.
            builder.WriteColumns((string)name, productName.TrimStart());

            var itemDescription = i.Description;
            if (!string.IsNullOrEmpty((string)itemDescription))
            {
                this.PrintText(itemDescription, PrintFontStyles.RemovePageBreak | PrintFontStyles.RemoveQrCode);
            }

            if (!string.IsNullOrEmpty((string)referenceReceiptId))
            {
                builder.WriteWrapped(string.Format(StringTable.GetString160(), referenceReceiptId), default(TextFormats?), default(TextAlignment?));
            }

            // A voucher number is printed only for Voucher items; on other item types it is
            // ignored.
            if (i.Type == ReceiptItemType.Voucher && !string.IsNullOrEmpty((string)voucherNumber))
            {
                builder.WriteText(StringTable.GetString161(), default(TextFormats?), default(TextAlignment?));
                builder.WriteWrapped(string.Format(StringTable.GetString162(), voucherNumber), default(TextFormats?), default(TextAlignment?));
            }
        }

        /// <summary>
        /// Pads between label and amount up to half the line width, which matches text printed
        /// double-width. Example: 48 characters per line gives 24; a 9-character label and a
        /// 10-character amount get 5 spaces. If the two together exceed 24, Math.Max yields no
        /// spaces and the text runs on.
        /// </summary>
        protected virtual void PrintTotal(Amount amount)
        {
            var builder = this.GetPrinter();
            var formatProvider = builder.FormatProvider;
            var div2 = (int)(builder.CharactersPerLine / 2u);

            var name = this.GetTitle() + StringTable.GetString163();
            var total = amount.ToString(formatProvider) + StringTable.GetString164();
            var spaces = new string(' ', Math.Max(0, div2 - name.Length - total.Length));
            this.GetPrinter().WriteText(name + spaces + total, TextFormats.Bold | TextFormats.DoubleHeight | TextFormats.DoubleWidth | TextFormats.Underlined, default(TextAlignment?));
        }

        protected virtual void PrintRounding(RoundingAmount rounding)
        {
            // A zero rounding amount prints nothing.
            if (rounding.IsZero)
            {
                return;
            }

            var builder = this.GetPrinter();
            var formatProvider = builder.FormatProvider;

            builder.WriteColumns(StringTable.GetString165(), rounding.ToString(formatProvider));
        }

        protected virtual void PrintVatSummary(IReadOnlyList<ReceiptItem> items, VatRatesTaxSummary summary)
        {
            if (items == null)
            {
                throw new ArgumentNullException(StringTable.GetString166());
            }

            if (summary == null)
            {
                throw new ArgumentNullException(StringTable.GetString167());
            }

            // Rows keep the fixed order basic, reduced, tax-free, and a rate row is kept only if
            // at least one item uses that rate. When none match, neither the heading nor the
            // totals line is printed.
            var values = new[] { summary.BasicVat, summary.ReducedVat, summary.TaxFree }
            .Where(i => items.Any(j => j.VatRate == i.Rate))
            .ToArray();

            if (values.Length > 0)
            {
                var builder = this.GetPrinter();
                var formatProvider = builder.FormatProvider;

                builder.WriteColumns(StringTable.GetString168(), '-', StringTable.GetString169());

                foreach (var value in values)
                {
                    var id = string.Format(formatProvider, StringTable.GetString170(), VatRateExtensions.ToVatRateCode(value.Rate), value.Rate, value.VatBase, value.VatAmount);
                    var total = string.Format(formatProvider, StringTable.GetString171(), value.TotalAmount);

                    builder.WriteColumns(id, total);
                }

                // The totals line uses the summary-wide base, VAT and gross amount rather than
                // summing the rows shown above.
                var line1Text = string.Format(formatProvider, StringTable.GetString172(), summary.TotalVatBase, summary.TotalVatAmout);
                var line1Value = string.Format(formatProvider, StringTable.GetString171(), summary.TotalAmount);

                builder.WriteColumns(line1Text, line1Value);
            }
        }

        protected virtual void PrintPayments(IReadOnlyList<ReceiptPayment> payments)
        {
            if (payments == null)
            {
                throw new ArgumentNullException(StringTable.GetString173());
            }

            if (payments.Count == 0)
            {
                return;
            }

            var builder = this.GetPrinter();
            var prefix = StringTable.GetString174();
            // Fills the rest of the line with dashes after the prefix; for example 48 characters
            // per line and a 10-character prefix give 38 dashes. The subtraction is done in a
            // signed wider type and clamped at zero, so a prefix longer than the line yields no
            // dashes.
            var postfix = new string('-', (int)Math.Max(0L, (builder.CharactersPerLine - prefix.Length)));

            builder.WriteText(prefix + postfix, default(TextFormats?), default(TextAlignment?));

            foreach (var item in payments)
            {
                this.PrintPayment(item);
            }
        }

        /// <summary>
        /// One two-column row per payment: the payment name on the left and its formatted amount on
        /// the right.
        /// </summary>
        protected virtual void PrintPayment(ReceiptPayment i)
        {
            if (i == null)
            {
                throw new ArgumentNullException(StringTable.GetString175());
            }

            var line = string.Format(this.GetPrinter().FormatProvider, StringTable.GetString176(), i.Amount);

            this.GetPrinter().WriteColumns((string)i.Name, line);
        }

        protected virtual void PrintCustomer(Customer i)
        {
            if (i == null)
            {
                throw new ArgumentNullException(StringTable.GetString177());
            }

            // Only the customer's Id is printed, wrapped to the line width.
            this.GetPrinter().WriteWrapped(string.Format(StringTable.GetString178(), i.Id), default(TextFormats?), default(TextAlignment?));
        }

        /// <summary>
        /// Writes the receipt-ID block from ReceiptIdFactory and a centred caption. When the
        /// setting is on, it also writes a barcode followed by a paper cut.
        /// </summary>
        protected virtual void PrintIdBarcode(ReceiptPrintContext i)
        {
            if (i == null)
            {
                throw new ArgumentNullException(StringTable.GetString32());
            }

            var builder = this.GetPrinter();
            var context = EscPosRendering.ReceiptIdFactory.Create(i);
            builder.WriteDocument(context);

            var text = StringTable.GetString179();
            builder.WriteLine(text, default(TextFormats?), TextAlignment.Center);

            if (settings.PrintReceiptIdBarcode)
            {
                // A registered receipt encodes the Id from the registration result as Code128. An
                // unregistered one encodes the OKP display string as Code39. In both cases no
                // human-readable text is printed under the bars.
                var identifier = i.IsRegistered
                    ? $"{i.Result.ReceiptData.Id}"
                    : i.Request.Data.OKP.ToDisplayString();

                var barcodeType = i.IsRegistered ? BarcodeType.Code128 : BarcodeType.Code39;
                var barcode = new BarcodeData(identifier, barcodeType, BarcodeHriPosition.None, 60, BarcodeElementWidth.Semithin);
                builder.WriteBlock(barcode);

                builder.CutPaper();
            }
        }

        /// <summary>
        /// Registered receipts show the Id from the registration result; unregistered ones fall
        /// back to the PKP code from the request.
        /// </summary>
        protected virtual void PrintReceiptIdentifier(ReceiptPrintContext i)
        {
            if (i == null)
            {
                throw new ArgumentNullException(StringTable.GetString32());
            }

            var builder = this.GetPrinter();
            if (i.IsRegistered)
            {
                var id = i.Result.ReceiptData.Id;
                builder.WriteWrapped(string.Format(StringTable.GetString180(), id), default(TextFormats?), default(TextAlignment?));
            }
            else
            {
                var code = i.Request.Data.PKP;
                builder.WriteWrapped(string.Format(StringTable.GetString181(), code), default(TextFormats?), default(TextAlignment?));
            }
        }

        /// <summary>
        /// Always prints the label followed by the OKP display string, wrapped; a null OKP throws.
        /// </summary>
        protected virtual void PrintOkp(OKP i)
        {
            if (i == null)
            {
                throw new ArgumentNullException(StringTable.GetString55());
            }
            this.GetPrinter().WriteWrapped(StringTable.GetString182() + i.ToDisplayString(), default(TextFormats?), default(TextAlignment?));
        }

        /// <summary>
        /// The untyped interface entry point forwards to the typed CreateWriter, which lays out a
        /// receipt on every call.
        /// </summary>
        IStreamWriter IWriterFactory.CreateWriter()
        {
            return this.CreateWriter();
        }
    }
}
