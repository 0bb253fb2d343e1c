/*
 * Turns a receipt registration request into the concrete receipt type named by its ReceiptType,
 * copying only the fields that type takes. Every type gets header and footer text.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio.Application.Extensions
{
    internal static class ReceiptRegistrationRequestReceiptExtensions
    {
        public static ReceiptBase CreateReceipt(this ReceiptRegistrationRequestReceipt self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            // Item-based types (CashRegister, Invalid, Paragon) receive the converted items.
            // Invoice types take an invoice number and amount instead. Deposit and Withdraw carry
            // only an amount, with no items or payments.
            switch (self.ReceiptType)
            {
            case ReceiptType.CashRegister:
                // Null Items or Payments on the request stay null on the receipt because of the
                // null-conditional calls.
                return new CashRegisterReceipt(self.CashRegisterCode, self.Items?.ToReceiptItems())
                {
                    Customer = self.Customer,
                    HeaderText = self.HeaderText,
                    FooterText = self.FooterText,
                    Payments = self.Payments?.ToReceiptPayments(),
                };
            // Unlike the cash register receipt, an invalid receipt does not take a customer.
            case ReceiptType.Invalid:
                return new InvalidReceipt(self.CashRegisterCode, self.Items?.ToReceiptItems())
                {
                    HeaderText = self.HeaderText,
                    FooterText = self.FooterText,
                    Payments = self.Payments?.ToReceiptPayments(),
                };
            case ReceiptType.Paragon:
                // The request must carry a paragon number, since ParagonNumber.Value is read here.
                // The issue date is passed through.
                return new ParagonReceipt(self.CashRegisterCode, self.IssueDate, self.ParagonNumber.Value, self.Items?.ToReceiptItems())
                {
                    HeaderText = self.HeaderText,
                    FooterText = self.FooterText,
                    Payments = self.Payments?.ToReceiptPayments(),
                };
            case ReceiptType.Invoice:
                return new InvoiceReceipt(self.CashRegisterCode, self.InvoiceNumber, self.Amount)
                {
                    Customer = self.Customer,
                    HeaderText = self.HeaderText,
                    FooterText = self.FooterText,
                    Payments = self.Payments?.ToReceiptPayments(),
                };
            case ReceiptType.InvoiceParagon:
                // Combines the paragon fields (issue date, paragon number) with the invoice fields
                // (invoice number, amount), and also takes a customer.
                return new InvoiceParagonReceipt(self.CashRegisterCode, self.IssueDate, self.InvoiceNumber, self.ParagonNumber.Value, self.Amount)
                {
                    Customer = self.Customer,
                    HeaderText = self.HeaderText,
                    FooterText = self.FooterText,
                    Payments = self.Payments?.ToReceiptPayments(),
                };
            case ReceiptType.Deposit:
                return new DepositReceipt(self.CashRegisterCode, self.Amount)
                {
                    HeaderText = self.HeaderText,
                    FooterText = self.FooterText,
                };
            case ReceiptType.Withdraw:
                return new WithdrawReceipt(self.CashRegisterCode, self.Amount)
                {
                    HeaderText = self.HeaderText,
                    FooterText = self.FooterText,
                };
            default:
                // A ReceiptType value not listed above throws NotImplementedException.
                throw new NotImplementedException();
            }
        }
    }
}
