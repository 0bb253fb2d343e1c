/*
 * Builds fiscal receipt objects for the garleLia device from POS tickets and from cash deposits
 * and withdrawals, taking the cash register code, header and footer templates and printing flags
 * from the settings given at construction. Normal and invalid ticket receipts both go through one
 * shared routine. That routine validates rounding, composes a filtered header and footer, adds the
 * items produced by the item factory and copies each payment. Deposit and withdraw receipts get
 * only the amount and a header with the daily report number and internal record number. Footer
 * text combines form options text, a settings template or default lines, and optional delivery or
 * take-away customer details.
 */
using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Resources;

using CyroRex.Common.Extensions;
using WellaLio.Core;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using WellaLio.Core.Printing.Models;
using CyroRex.mPOS.Core.Models;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using Money = CyroRex.Math.Money;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Factories
{
    /// <summary>
    /// Turns tickets and cash transfers into garleLia receipt records using the fiscal device
    /// settings.
    /// </summary>
    internal sealed class GarleliaReceiptFactory
    {
        /// <summary>
        /// Read on every receipt build; the same instance is also handed to the item factory.
        /// </summary>
        private readonly GarleliaFiscalDeviceSettings settings;
        private readonly GarleliaReceiptItemFactory itemFactory;

        public GarleliaReceiptFactory(GarleliaFiscalDeviceSettings settings)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            // The item factory receives the same settings object as this factory.
            itemFactory = new GarleliaReceiptItemFactory(settings);
        }

        /// <summary>
        /// Produces a normal sales receipt; it differs from CreateInvalidReceipt only in the
        /// receipt type, since both are filled by ApplyTicketToReceipt.
        /// </summary>
        public CashRegisterReceipt CreateCashRegisterReceipt(
            Ticket ticket, RecordId recordId, TicketFormOptions formOptions)
        {
            var receipt = new CashRegisterReceipt(settings.CashRegisterCode);
            ApplyTicketToReceipt(receipt, ticket, recordId, formOptions);

            return receipt;
        }

        /// <summary>
        /// Same content as a cash register receipt, but in the InvalidReceipt type; the null checks
        /// live in ApplyTicketToReceipt, so a null ticket is reported after the receipt object is
        /// created.
        /// </summary>
        public InvalidReceipt CreateInvalidReceipt(
            Ticket ticket, RecordId recordId, TicketFormOptions formOptions)
        {
            var receipt = new InvalidReceipt(settings.CashRegisterCode);
            ApplyTicketToReceipt(receipt, ticket, recordId, formOptions);

            return receipt;
        }

        /// <summary>
        /// Fills a freshly created receipt in a fixed order: rounding, header, footer, items, then
        /// payments. A null argument throws ArgumentNullException before anything is written to the
        /// receipt.
        /// </summary>
        private void ApplyTicketToReceipt(
            CashRegisterReceiptBase receipt, Ticket ticket, RecordId recordId, TicketFormOptions formOptions)
        {
            if (receipt is null)
            {
                throw new ArgumentNullException(nameof(receipt));
            }

            if (ticket is null)
            {
                throw new ArgumentNullException(nameof(ticket));
            }

            if (recordId is null)
            {
                throw new ArgumentNullException(nameof(recordId));
            }

            if (formOptions is null)
            {
                throw new ArgumentNullException(nameof(formOptions));
            }

            // A zero rounding amount is skipped entirely, leaving the receipt's own rounding value
            // untouched; only a non-zero value is validated and copied.
            var rounding = ticket.RoundingAmount.Amount;
            if (rounding != default)
            {
                if (!RoundingAmount.IsValid(rounding))
                {
                    // With scale 2 and a low part of 4, the two decimal constructors give -0.04
                    // and 0.04 for the message; the message only reports these bounds, while the
                    // check itself is RoundingAmount.IsValid.
                    var roundingInvalidMsg = string.Format(
                        "Výška zaokrúhlenia ({0}) musí byť v rozmedzí {1} až {2}.",
                        rounding, new decimal(4, 0, 0, true, 2), new decimal(4, 0, 0, false, 2));

                    throw new InvalidOperationException(roundingInvalidMsg);
                }

                receipt.RoundingAmount = rounding;
            }

            var header = ComposeHeaderFromTemplate(recordId, ticket);
            // Characters that ReceiptText.IsValid rejects are dropped one by one instead of
            // raising an error, so an unsupported character in the template simply disappears from
            // the printed header.
            var headerChars = header.Where(ReceiptText.IsValid).ToArray();
            var headerText = new string(headerChars);
            receipt.HeaderText = headerText;

            var footer = ComposeFooter(ticket, formOptions, settings.Footer);
            receipt.FooterText = footer;

            var receiptItems = receipt.Items;
            // With MergeItems on, the ticket's merged item list replaces the raw items; the same
            // list drives both the backup decision and the item loop.
            var items = settings.MergeItems ? ticket.GetMergedItems() : ticket.Items;

            var ticketDiscountRate = ticket.DiscountRate;
            // True only when zero-amount items are not printed and at least one item has a
            // non-zero net total after the ticket discount rate; e.g. with PrintZeroAmountItems
            // off and items netting 0 and 2.50 it is true. The flag is the same for every item of
            // this receipt.
            var enableBackup = !settings.PrintZeroAmountItems && items.Any(
                i => i.GetTotalPriceNetto(ticketDiscountRate).Amount != decimal.Zero);

            foreach (TicketItem item in items)
            {
                // One ticket item may yield several receipt items, so the result is appended as a
                // range.
                var garleLiaItems = itemFactory.CreateReceiptItems(item, ticket, enableBackup);
                receiptItems.AddRange(garleLiaItems);
            }

            // A new payment collection replaces whatever the receipt held, and ticket payments are
            // converted in their original order.
            var garleLiaPayments = receipt.Payments = new ReceiptPayments();
            foreach (var ticketPayment in ticket.Payments)
            {
                var payment = CreateReceiptPayment(ticketPayment);
                garleLiaPayments.Add(payment);
            }
        }

        /// <summary>
        /// Names the receipt payment after the payment type description, passed through Crop with
        /// 255 before the cast to ReceiptPaymentName, and carries the bare decimal amount without
        /// its currency.
        /// </summary>
        private ReceiptPayment CreateReceiptPayment(TicketPayment payment)
        {
            var paymentName = payment.PaymentType.Description
                .Crop(255u);

            var amount = payment.Amount.Amount;

            return new ReceiptPayment((ReceiptPaymentName)paymentName, amount);
        }

        /// <summary>
        /// Cash deposit receipts carry only the amount and the record id header; header and footer
        /// templates and rounding are not applied.
        /// </summary>
        public DepositReceipt CreateDepositReceipt(Money amount, RecordId recordId)
        {
            var receipt = new DepositReceipt(settings.CashRegisterCode, amount.Amount);
            receipt.HeaderText = ComposeRecordIdHeader(recordId);

            return receipt;
        }

        /// <summary>
        /// Mirrors CreateDepositReceipt for cash withdrawals.
        /// </summary>
        public WithdrawReceipt CreateWithdrawReceipt(Money amount, RecordId recordId)
        {
            var receipt = new WithdrawReceipt(settings.CashRegisterCode, amount.Amount);
            receipt.HeaderText = ComposeRecordIdHeader(recordId);

            return receipt;
        }

        /// <summary>
        /// Right-aligns the daily sales report number in four characters and the internal record
        /// number in eight, in invariant culture; e.g. report 12 and record 345 appear as '  12'
        /// and '     345'. Longer numbers are not cut, they widen the line.
        /// </summary>
        private string ComposeRecordIdHeader(RecordId recordId)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "Uzávierka: {0,4}   Interný doklad: {1,8}",
                recordId.DailySalesReportNumber, recordId.Number);
        }

        /// <summary>
        /// Starts with the record id line and appends the settings header template on a new line
        /// only when one is configured.
        /// </summary>
        private string ComposeHeaderFromTemplate(RecordId recordId, Ticket ticket)
        {
            var result = ComposeRecordIdHeader(recordId);

            var template = settings.Header;
            if (!string.IsNullOrEmpty(template))
            {
                result += Environment.NewLine;
                result += ResolveTemplate(template, ticket);
            }

            return result;
        }

        /// <summary>
        /// Concatenates, in order, the form options footer plus a line break, then the settings
        /// footer template or the default table and employee lines when no template is set, then
        /// the delivery or take-away block. Invalid characters are removed before any double-size
        /// formatting, so the formatting token itself is not filtered.
        /// </summary>
        private ReceiptText ComposeFooter(
            Ticket ticket, TicketFormOptions formOptions, string footerFromFiscalSettings)
        {
            if (ticket is null)
            {
                throw new ArgumentNullException(nameof(ticket));
            }

            if (formOptions is null)
            {
                throw new ArgumentNullException(nameof(formOptions));
            }

            var result = "";

            var receiptFooter = (string)formOptions.FooterText;
            if (!string.IsNullOrEmpty(receiptFooter))
            {
                result += receiptFooter;
                result += Environment.NewLine;
            }

            if (string.IsNullOrEmpty(footerFromFiscalSettings))
            {
                result += ComposeDefaultFooter(ticket);
            }
            else
            {
                result += ResolveTemplate(footerFromFiscalSettings, ticket);
            }

            if (TryGetDeliveryOrTakeAwayInfo(ticket, out var info))
            {
                result += info;
            }

            ReceiptText footer = new string(result.Where(ReceiptText.IsValid).ToArray());
            // When the flag is set, the whole filtered footer is wrapped in one double-width,
            // double-height text token and turned back into receipt text through its string form.
            if (settings.IsFooterDoubleHeightAndWithEnabled)
            {
                return TextToken.Create(footer, TextFormats.DoubleWidth | TextFormats.DoubleHeight).ToString();
            }

            return footer;
        }

        /// <summary>
        /// Builds the customer block appended to the footer for delivery and take-away tickets; any
        /// other ticket gets false and a null result.
        /// </summary>
        private static bool TryGetDeliveryOrTakeAwayInfo(Ticket ticket, out string result)
        {
            // Because && binds tighter than ||, this rejects tickets without a customer and
            // tickets whose purchase type is neither take-away nor delivery.
            if (!ticket.HasCustomer || ticket.PurchaseType != PurchaseType.TakeAway &&
                ticket.PurchaseType != PurchaseType.Delivery)
            {
                result = null;
                return false;
            }

            var customerInfo = ticket.Customer;
            var address = customerInfo.Address;
            var contact = customerInfo.Contact;
            var purchaseType = ticket.PurchaseType;

            // Delivery gets the first label and take-away the second; the label is framed by three
            // asterisks on each side.
            var label = purchaseType == PurchaseType.Delivery ? "Rozvoz" : "Osobný odber";
            result = "";
            result += Environment.NewLine;
            result += $"*** {label} ***";
            result += Environment.NewLine;
            result += "Meno: " + customerInfo.Name + Environment.NewLine;
            if (contact != null)
            {
                if (!string.IsNullOrEmpty(contact.Mobile) ||
                    !string.IsNullOrEmpty(contact.Phone) ||
                    !string.IsNullOrEmpty(contact.Email))
                {
                    // Only a null Mobile falls back to Phone; an empty Mobile string is used as
                    // is. Email follows after a space, and a null Email adds nothing.
                    result += "Kontakt: " + (contact.Mobile ?? contact.Phone) + " " + contact.Email + Environment.NewLine;
                }
            }

            // The address line appears only for delivery, never for take-away, and only when the
            // customer has an address.
            if (purchaseType == PurchaseType.Delivery && address != null)
            {
                result += "Adresa: " + address.Street + " " + address.City + " " + address.ZipCode + Environment.NewLine;
            }

            result += "***";
            result += Environment.NewLine;

            return true;
        }

        /// <summary>
        /// Used when the settings hold no footer template: a table name line, an employee name line
        /// and a blank line, built from resource format strings in invariant culture.
        /// </summary>
        private static string ComposeDefaultFooter(Ticket ticket)
        {
            var sb = new StringBuilder();
            var culture = CultureInfo.InvariantCulture;

            sb.AppendFormat(culture, TicketMessages.TicketFooterTableNameFormat, ticket.Name);
            sb.AppendLine();

            sb.AppendFormat(culture, TicketMessages.TicketFooterEmployeeNameFormat, ticket.Employee.Name);
            sb.AppendLine();

            sb.AppendLine();

            return sb.ToString();
        }

        /// <summary>
        /// Substitutes three fixed placeholders with ticket values; all other text, including
        /// unknown placeholders, stays as written. A missing customer gives a null name, and
        /// string.Replace removes the placeholder in that case.
        /// </summary>
        private string ResolveTemplate(string template, Ticket ticket)
        {
            if (ticket is null)
            {
                throw new ArgumentNullException(nameof(ticket));
            }

            if (string.IsNullOrEmpty(template))
            {
                return template;
            }

            return template
                .Replace("$ticket.name$", ticket.Name)
                .Replace("$ticket.customer.name$", ticket.Customer?.Name)
                .Replace("$ticket.employee.name$", ticket.Employee.Name);
        }
    }
}
