/*
 * Builds the concrete receipt that matches a request receipt's ReceiptType. Every case copies the
 * cash register code and the header and footer text. Depending on the type, it also copies items,
 * payments, customer, issue date, and invoice or paragon numbers and amount, using explicit casts
 * to their value types. A null source throws ArgumentNullException.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio.Application.Extensions
{
	internal static class ReceiptRegistrationRequestReceiptExtensions
	{
		public static ReceiptBase CreateReceipt(this ReceiptRegistrationRequestReceipt self)
		{
			if (self is null)
				throw new ArgumentNullException(nameof(self));
			switch (self.ReceiptType)
			{
				case ReceiptType.Invoice:
					return new CashRegisterReceipt(
							self.CashRegisterCode,
							self.Items?.ToReceiptItems() ?? null
						)
						{
							Customer = self.Customer
						}
						.WithText(
							self.HeaderText,
							self.FooterText
						)
						.WithPayments(
							self.Payments?.ToReceiptPayments() ?? null
						);

				case ReceiptType.Information:
					// Information maps to InvalidReceipt, which gets items and payments but no
					// customer.
					return new InvalidReceipt(
							self.CashRegisterCode,
							self.Items?.ToReceiptItems() ?? null
						)
						.WithText(
							self.HeaderText,
							self.FooterText
						)
						.WithPayments(
							self.Payments?.ToReceiptPayments() ?? null
						);

				case ReceiptType.DeliveryNote:
					return new ParagonReceipt(
							self.CashRegisterCode,
							self.IssueDate,
							(ParagonNumber) self.ParagonNumber,
							self.Items?.ToReceiptItems() ?? null
						)
						{
							Customer = self.Customer
						}
						.WithText(
							self.HeaderText,
							self.FooterText
						)
						.WithPayments(
							self.Payments?.ToReceiptPayments() ?? null
						);

				case ReceiptType.InvoiceReceipt:
					return new InvoiceReceipt(
							self.CashRegisterCode,
							(InvoiceNumber) self.InvoiceNumber,
							(Amount) self.Amount
						)
						{
							Customer = self.Customer
						}
						.WithText(
							self.HeaderText,
							self.FooterText
						)
						.WithPayments(
							self.Payments?.ToReceiptPayments() ?? null
						);

				case ReceiptType.InvoiceDeliveryNote:
					return new InvoiceParagonReceipt(
							self.CashRegisterCode,
							self.IssueDate,
							(InvoiceNumber) self.InvoiceNumber,
							(ParagonNumber) self.ParagonNumber,
							(Amount) self.Amount
						)
						{
							Customer = self.Customer
						}
						.WithText(
							self.HeaderText,
							self.FooterText
						)
						.WithPayments(
							self.Payments?.ToReceiptPayments() ?? null
						);

				// Deposit and withdrawal receipts take only the amount and the text, so items,
				// payments and customer are not copied.
				case ReceiptType.Deposit:
					return new DepositReceipt(
							self.CashRegisterCode,
							self.Amount
						)
						.WithText(
							self.HeaderText,
							self.FooterText
						);

				case ReceiptType.Withdrawal:
					return new WithdrawReceipt(
							self.CashRegisterCode,
							self.Amount
						)
						.WithText(
							self.HeaderText,
							self.FooterText
						);
			}

			// This is reached for any ReceiptType value that has no case above.
			throw new NotImplementedException();
		}
	}
}
