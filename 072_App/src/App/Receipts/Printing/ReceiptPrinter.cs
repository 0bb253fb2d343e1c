/*
 * Renders a receipt-registration request and its outcome as a printable document through a printer
 * object from the base class. Static factories pick a concrete subclass from the receipt type, and
 * PrintRequests then drives a fixed sequence of virtual section writers: header, identity, receipt
 * info, items, total, VAT summary, payments, customer, then either an error block or codes, footer
 * and OKP. Subclasses change the layout by overriding those sections. Every section writes to the
 * same printer, so the order of calls in PrintRequests is the order of lines on paper, and the
 * document is only produced at the end by Finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Text;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using WellaLio.Core.Printing.Models;
using WellaLio.Infrastructure.Printing.Configuration;
using App.Printing2;
using App.Serialization;
using EscPosRendering;
using WellaLio;

namespace App.Receipts.Printing
{
	/// <summary>
	/// Holds the print context, printer settings and title captured from one print job, and writes
	/// every receipt section in the order set by PrintRequests.
	/// </summary>
	internal abstract class ReceiptPrinter : IdentityPrinterBase, PrintJob
	{
		readonly ReceiptPrintContext printContext;
		readonly PrinterSettings settings;
		/// <summary>
		/// Read once from the string table at construction. It is returned by the overridable
		/// GetTitle and forms the label of the total line.
		/// </summary>
		readonly string title;

		/// <summary>
		/// The base constructor runs before this body, so p?.Formatter avoids dereferencing a null
		/// p and leaves the check below to raise ArgumentNullException, provided the base accepts a
		/// null formatter.
		/// </summary>
		public ReceiptPrinter(PrintJob2<ReceiptPrintContext> p) : base(p?.Formatter) {
			if (p == null)
				throw new ArgumentNullException(StringTable.GetString74());

			printContext = p.Context;
			settings = p.Settings;
			title = StringTable.GetString106();
		}

		#region PrintContext

		protected ReceiptPrintContext GetContext() => printContext;

		protected PrinterSettings GetSettings() => settings;

		protected virtual string GetTitle() => title;

		#endregion

		#region Factories

		/// <summary>
		/// Maps the receipt type of the request to a concrete printer for the original receipt:
		/// CashRegister and Paragon share one printer, as do Invoice and InvoiceParagon. Any type
		/// not listed in the switch falls through to NotSupportedException.
		/// </summary>
		public static ReceiptPrinter CreateCopyPrinter(PrintJob2<ReceiptPrintContext> p) {
			if (p == null)
				throw new ArgumentNullException(StringTable.GetString74());

			var receiptType = p.Context.Request.Data.ReceiptType;
			switch (receiptType) {
				case ReceiptType.CashRegister:
				case ReceiptType.Paragon:
					return new StandardReceiptPrinter(p);

				case ReceiptType.Deposit:
					return new CreditReceiptPrinter(p);

				case ReceiptType.Withdraw:
					return new TypedReceiptPrinter(p);

				case ReceiptType.Invoice:
				case ReceiptType.InvoiceParagon:
					return new InvoiceReferenceReceiptPrinter(p);

				case ReceiptType.Invalid:
					return new DecoratedReceiptPrinter(p);
			}

			throw new NotSupportedException(StringTable.GetString107());
		}

		/// <summary>
		/// Same mapping as the overload above, but for a copy context, returning the copy variant
		/// of each printer. The two switches have to be kept in step when a receipt type is added.
		/// </summary>
		public static ReceiptPrinter CreateCopyPrinter(PrintJob2<ReceiptCopyPrintContext> p) {
			if (p == null)
				throw new ArgumentNullException(StringTable.GetString74());

			var receiptType = p.Context.Request.Data.ReceiptType;
			switch (receiptType) {
				case ReceiptType.CashRegister:
				case ReceiptType.Paragon:
					return new ReceiptCopyPrinter2(p);

				case ReceiptType.Deposit:
					return new CreditCopyPrinter(p);

				case ReceiptType.Withdraw:
					return new ReceiptCopyPrinter(p);

				case ReceiptType.Invoice:
				case ReceiptType.InvoiceParagon:
					return new InvoiceReferenceCopyPrinter(p);

				case ReceiptType.Invalid:
					return new DecoratedCopyPrinter(p);
			}

			throw new NotSupportedException(StringTable.GetString107());
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Builds the whole document in one pass. The printer is initialized before any section
		/// writes, and Begin and Finish are called only after the last section, with Finish's
		/// result returned to the caller.
		/// </summary>
		public PrintDocument PrintRequests() {
			var context = GetContext();
			var receipt = context.Request.Data;
			var systemInfo = context.Identity;
			bool isTaxPayer = systemInfo.IsTaxPayer;

			var printer = Printer;
			printer.InitializePrinter();

			PrintHeader(context);
			PrintIdentity(systemInfo);
			PrintReceiptInfo(receipt);

			var headerText = receipt.HeaderText;
			if (!String.IsNullOrEmpty(headerText))
				PrintText(headerText, PrintOptionFlags.DontWritePageBreakTokens | PrintOptionFlags.DontWriteQrCodeTokens);

			// A null item list skips both the item block and the VAT summary. An empty list skips
			// the items but, for a tax payer, still reaches PrintVatSummary, which then prints
			// nothing because no rate matches an item.
			var items = receipt.Items;
			if (items != null && items.Count > 0)
				PrintItems(items, isTaxPayer);

			PrintTotal(receipt.Amount);

			if (items != null && isTaxPayer) {
				var totalVatSummary = VatRatesTaxSummary.Create(items);
				PrintVatSummary(items, totalVatSummary);
			}

			var payments = receipt.Payments;
			if (payments != null && payments.Count > 0)
				PrintPayments(payments);

			var customer = receipt.Customer;
			if (customer != null)
				PrintCustomer(customer);

			// An error replaces the QR code and barcodes with an error block, while the footer and
			// OKP lines are printed in both cases.
			if (context.HasError)
				PrintError(context);
			else
				PrintBarcode(context);

			PrintFooter(context);
			// PrintOkp2 throws when OKP is null, so every request printed here must carry an OKP.
			PrintOkp2(context.Request.Data.OKP);

			// The footer text is preceded by a feed so it is separated from the OKP line.
			var footerText = receipt.FooterText;
			if (!String.IsNullOrEmpty(footerText)) {
				printer.Feed();
				PrintText(footerText, PrintOptionFlags.None);
			}

			printer.Begin();
			return printer.Finish();
		}

		#endregion

		#region Header

		/// <summary>
		/// Writes up to two centered lines: one when the receipt is not registered and one when it
		/// is a paragon. Either, both or neither may appear.
		/// </summary>
		protected virtual void PrintHeader(ReceiptPrintContext context) {
			if (context == null)
				throw new ArgumentNullException(StringTable.GetString74());

			if (!context.IsRegistered)
				Printer.WriteLine(StringTable.GetString108(), null, TextAlignment.Center);

			if (context.Request.Data.Paragon)
				Printer.WriteLine(StringTable.GetString109(), null, TextAlignment.Center);
		}

		/// <summary>
		/// Writes the receipt number on the left and the creation date on the right of one line.
		/// For a paragon that has a paragon number, a second line pairs that number with the issue
		/// date. A paragon without a number adds no line.
		/// </summary>
		void PrintReceiptInfo(ReceiptRegistrationRequestReceipt receipt) {
			if (receipt == null)
				throw new ArgumentNullException(StringTable.GetString110());

			var printer = Printer;
			var culture = printer.FormatProvider;

			var receiptNumber = receipt.ReceiptNumber;
			var createDate = receipt.CreateDate;
			var number = String.Format(culture, StringTable.GetString111(), receiptNumber);
			var date = String.Format(culture, StringTable.GetString112(), createDate);

			printer.WriteJustified(number, date);

			if (receipt.Paragon) {
				var paragonNumberOpt = receipt.ParagonNumber;
				if (paragonNumberOpt.HasValue) {
					var paragonNumber = paragonNumberOpt.Value;
					var issueDate = receipt.IssueDate;

					var paragon = String.Format(culture, StringTable.GetString113(), paragonNumber);
					var date2 = String.Format(culture, StringTable.GetString112(), issueDate);

					printer.WriteJustified(paragon, date2);
				}
			}
		}

		protected void PrintText(ReceiptText receiptText, PrintOptionFlags flags) {
			TokenPrinter.PrintText(receiptText, Printer, flags);
		}

		#endregion

		#region ReceiptItem

		/// <summary>
		/// Writes a dashed column header, whose text depends on tax-payer status, followed by one
		/// entry per item in list order.
		/// </summary>
		protected virtual void PrintItems(IReadOnlyList<ReceiptItem> items, bool isTaxPayer) {
			if (items == null)
				throw new ArgumentNullException(StringTable.GetString114());

			if (items.Count == 0)
				return;

			var columnHeaderText = isTaxPayer ? StringTable.GetString116() : StringTable.GetString115();

			Printer.WriteJustified(StringTable.GetString45(), '-', columnHeaderText);

			foreach (var receiptItem in items)
				PrintItem(receiptItem, isTaxPayer);
		}

		/// <summary>
		/// Each item is written as its name justified against a formatted price column, followed by
		/// optional description, reference-receipt and voucher lines.
		/// </summary>
		protected virtual void PrintItem(ReceiptItem item, bool taxPayer) {
			if (item == null)
				throw new ArgumentNullException(StringTable.GetString117());

			var printer = Printer;
			var culture = printer.FormatProvider;

			var itemName = item.Name;
			var quantity = item.Quantity;
			var vatRate = VatRateExtensions.ToVatRateCode(item.VatRate);
			var totalPrice = item.Price;
			var unitPrice = item.UnitPrice;
			var referenceReceiptId = item.ReferenceReceiptId;
			var voucherNumber = item.VoucherNumber;
			string qty;
			// Returned items and returned containers print the negated quantity and the absolute
			// unit price, so the sign is shown on the quantity only. The total price is passed on unchanged with whatever
			// sign it carries.
			if (item.Type == ReceiptItemType.Returned || item.Type == ReceiptItemType.ReturnedContainer) {
				qty = String.Format(StringTable.GetString118(), -quantity.Amount, quantity.Unit);
				unitPrice = (UnitPriceAmount)Math.Abs((Decimal)unitPrice);
			} else
				qty = quantity.ToString();

			// A discount with a quantity of exactly 1 uses a shorter pattern, chosen separately
			// for tax payers and non-payers, so four patterns are possible in all.
			var isSingleDiscount = (item.Type == ReceiptItemType.Discount && quantity.Amount == 1);

			string pattern;
			if (taxPayer)
				pattern = (isSingleDiscount ? StringTable.GetString120() : StringTable.GetString119());
			else
				pattern = (isSingleDiscount ? StringTable.GetString122() : StringTable.GetString121());

			// The unit price is cut to 9 characters so that price columns line up from one item to
			// the next.
			var unitPriceText = TextWrapExtensions.Truncate(unitPrice.ToString(StringTable.GetString123(), printer.FormatProvider), 9);
			var priceText = String.Format(culture, pattern, qty, unitPriceText, totalPrice, vatRate);

			// TrimStart removes leading padding from the formatted price so that WriteJustified
			// can align it to the right edge against the name.
			printer.WriteJustified(itemName, priceText.TrimStart());

			var description = item.Description;
			if (!String.IsNullOrEmpty(description))
				PrintText(description, PrintOptionFlags.DontWritePageBreakTokens | PrintOptionFlags.DontWriteQrCodeTokens);

			if (!String.IsNullOrEmpty(referenceReceiptId))
				printer.WrapLines(String.Format(StringTable.GetString124(), referenceReceiptId), null, null);

			// The voucher lines are written only for voucher items that have a number. A number on
			// any other item type is ignored.
			if (item.Type == ReceiptItemType.Voucher && !String.IsNullOrEmpty(voucherNumber)) {
				printer.Write(StringTable.GetString125(), null, null);
				printer.WrapLines(String.Format(StringTable.GetString126(), voucherNumber), null, null);
			}
		}

		#endregion

		#region Summary

		/// <summary>
		/// The total is written bold at double width and height, so it is built to half the line
		/// width. For example, LineWidth 48 gives halfWidth 24, and a 6-character label with an
		/// 8-character amount gets 10 spaces of padding. If the label and amount exceed halfWidth,
		/// Math.Max gives zero padding and they are written back to back.
		/// </summary>
		protected virtual void PrintTotal(Amount totalAmount) {
			var printer = Printer;
			var culture = printer.FormatProvider;

			int halfWidth = (int)(printer.LineWidth / 2u);
			string label = GetTitle() + StringTable.GetString127();
			string amount = String.Format(culture, StringTable.GetString128(), totalAmount);
			string padding = new string(' ', Math.Max(0, halfWidth - label.Length - amount.Length));

			printer.Write(label + padding + amount, TextFormat.Bold | TextFormat.DoubleWidth | TextFormat.DoubleHeight, null);
		}

		protected virtual void PrintChange(Amount change) {
			// A zero change prints nothing.
			if (change != (Amount)0m)
				Printer.WriteLineFormat(Printer.FormatProvider, StringTable.GetString129(), change, StringTable.GetString130());
		}

		/// <summary>
		/// Lists only the rates among basic, reduced and tax-free that at least one item actually
		/// uses, each with its code, rate, base, VAT and total, then a summary line with the
		/// overall totals. If no item uses any of the three rates, not even the header is written.
		/// </summary>
		protected virtual void PrintVatSummary(IReadOnlyList<ReceiptItem> items, VatRatesTaxSummary totalSummary) {
			if (items == null)
				throw new ArgumentNullException(StringTable.GetString131());

			if (totalSummary == null)
				throw new ArgumentNullException(StringTable.GetString132());

			var totalSummaryUses = new[] {totalSummary.BasicVat, totalSummary.ReducedVat, totalSummary.TaxFree}
				.Where((vrts) => items.Any((ri) => ri.VatRate == vrts.Rate))
				.ToArray();

			if (totalSummaryUses.Length > 0) {
				var printer = Printer;
				var culture = printer.FormatProvider;

				printer.WriteJustified(StringTable.GetString133(), '-', StringTable.GetString134());

				foreach (var uses in totalSummaryUses) {
					var query = String.Format(culture,
						StringTable.GetString135(),
						VatRateExtensions.ToVatRateCode(uses.Rate), uses.Rate, uses.VatBase, uses.VatAmount);

					var total = String.Format(culture, StringTable.GetString136(), uses.TotalAmount);
					Printer.WriteJustified(query, total);
				}

				var summaryQuery = String.Format(culture,
					StringTable.GetString137(),
					totalSummary.TotalVatBase, totalSummary.TotalVatAmout);

				var summaryTotal = String.Format(culture, StringTable.GetString136(), totalSummary.TotalAmount);
				Printer.WriteJustified(summaryQuery, summaryTotal);
			}
		}

		#endregion

		#region Payment

		/// <summary>
		/// The header is followed by dashes filling the rest of the line. With LineWidth 48 and a
		/// 10-character header, 38 dashes are written, and a header wider than the line gets none.
		/// </summary>
		protected virtual void PrintPayments(IReadOnlyList<ReceiptPayment> payments) {
			if (payments == null)
				throw new ArgumentNullException(StringTable.GetString138());

			if (payments.Count == 0)
				return;

			var printer = Printer;
			string header = StringTable.GetString139();
			string line = new string('-', (int)Math.Max(0L, printer.LineWidth - header.Length));

			printer.Write(header + line, null, null);

			foreach (var payment in payments)
				PrintPayment(payment);
		}

		/// <summary>
		/// Each payment is written as its name justified against its formatted amount.
		/// </summary>
		protected virtual void PrintPayment(ReceiptPayment payment) {
			if (payment == null)
				throw new ArgumentNullException(StringTable.GetString140());

			string amount = String.Format(StringTable.GetString141(), payment.Amount);
			Printer.WriteJustified(payment.Name, amount);
		}

		#endregion

		#region Customer

		/// <summary>
		/// Only the customer Id is printed, wrapped across lines if needed.
		/// </summary>
		protected virtual void PrintCustomer(Customer customer) {
			if (customer == null)
				throw new ArgumentNullException(StringTable.GetString142());

			Printer.WrapLines(String.Format(StringTable.GetString143(), customer.Id), null, null);
		}

		#endregion

		#region Registration

		/// <summary>
		/// Returns early when the context has an error, so a direct call for a failed registration
		/// prints nothing. Otherwise it always writes the QR code built from the context and a
		/// centered caption under it.
		/// </summary>
		protected virtual void PrintBarcode(ReceiptPrintContext context) {
			if (context == null)
				throw new ArgumentNullException(StringTable.GetString74());

			if (context.HasError)
				return;

			var printer = Printer;
			var qrCode = ReceiptIdFactory.FromPrintContext(context);
			printer.Write(qrCode);
			printer.WriteLine(StringTable.GetString144(), null, TextAlignment.Center);

			// The optional linear barcode uses the registered receipt Id as Code128, or the OKP
			// display string as Code39 when the receipt is unregistered. It is printed at height
			// 60 with no human-readable text.
			if (GetSettings().PrintReceiptIdBarcode) {
				string data = context.IsRegistered
					? context.Result.ReceiptData.Id.ToString()
					: OkpExtensions.ToDisplayString(context.Request.Data.OKP);
				var barcodeType = context.IsRegistered ? BarcodeType.Code128 : BarcodeType.Code39;
				var barcode = new BarcodeOptions(data, barcodeType, BarcodeHriPosition.None, 60, BarcodeElementWidth.Thin);
				printer.Write(barcode);
				printer.Feed();
			}
		}

		/// <summary>
		/// Does nothing without an error. Otherwise it writes a header line, then an optional code
		/// line, then the message, wrapped bold and centered between two feeds.
		/// </summary>
		protected virtual void PrintError(ReceiptPrintContext context) {
			if (context == null)
				throw new ArgumentNullException(StringTable.GetString74());

			if (!context.HasError)
				return;

			var printer = Printer;
			var error = context.Error;
			// The code and message come from the garleLia error when there is one. The message falls
			// back to the general error's message, and the code line is left out when no code is
			// present.
			int? code = error.GarleLiaError?.Code;
			string message = error.GarleLiaError?.Message ?? error.Message;

			string text = StringTable.GetString145() + Environment.NewLine;
			if (code.HasValue)
				text += String.Format(StringTable.GetString146(), code.Value);
			text += message;

			printer.Feed();
			printer.WrapLines(text, TextFormat.Bold, TextAlignment.Center);
			printer.Feed();
		}

		#endregion

		#region garleLiaReceiptFullId

		/// <summary>
		/// A registered receipt prints the Id returned by registration, and an unregistered one
		/// prints the PKP from the request instead.
		/// </summary>
		protected virtual void PrintFooter(ReceiptPrintContext context) {
			if (context == null)
				throw new ArgumentNullException(StringTable.GetString74());

			var printer = Printer;

			if (context.IsRegistered) {
				var Id = context.Result.ReceiptData.Id;
				printer.WrapLines(String.Format(StringTable.GetString147(), Id), null, null);
			} else {
				var pkp = context.Request.Data.PKP;
				printer.WrapLines(String.Format(StringTable.GetString148(), pkp), null, null);
			}
		}

		#endregion

		#region Others

		/// <summary>
		/// Writes the string-table prefix followed by the OKP display string, and throws when OKP
		/// is null.
		/// </summary>
		protected virtual void PrintOkp2(OKP OKP) {
			if (OKP == null)
				throw new ArgumentNullException(StringTable.GetString29());

			Printer.WrapLines(StringTable.GetString149() + OkpExtensions.ToDisplayString(OKP), null, null);
		}

		#endregion
	}
}
