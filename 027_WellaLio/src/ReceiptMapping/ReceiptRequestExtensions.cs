/*
 * Maps a receipt registration request to the ReceiptBase subtype chosen by its ReceiptType. Each
 * branch passes the fields that kind of receipt needs to its constructor and copies the header and
 * footer text. Item and payment lists are converted only when present, so a missing list reaches
 * the receipt as null. Which request fields must be filled depends on the type, and the code
 * relies on the caller having supplied them.
 */
using System;
using WellaLio;
using WellaLio.Core.Data;

namespace ReceiptMapping
{
    internal static class ReceiptRequestExtensions
    {
        public static ReceiptBase ToReceiptBase(this ReceiptRegistrationRequestReceipt receiptRegistrationRequestReceipt)
        {
            if (receiptRegistrationRequestReceipt is null)
            {
                throw new ArgumentNullException(nameof(receiptRegistrationRequestReceipt));
            }

            // For example, a request with ReceiptType.Deposit and Amount set takes the Deposit
            // branch and yields a DepositReceipt holding the code, the amount and both texts.
            switch (receiptRegistrationRequestReceipt.ReceiptType)
            {
                case ReceiptType.CashRegister:
                    // CashRegister and Invalid receipts take the same inputs: the code plus
                    // optional items, with payments assigned afterwards.
                    return new CashRegisterReceipt(receiptRegistrationRequestReceipt.CashRegisterCode, receiptRegistrationRequestReceipt.Items?.ToReceiptItems())
                    {
                        HeaderText = receiptRegistrationRequestReceipt.HeaderText,
                        FooterText = receiptRegistrationRequestReceipt.FooterText,
                        Payments = receiptRegistrationRequestReceipt.Payments?.ToReceiptPayments(),
                    };

                case ReceiptType.Invalid:
                    return new InvalidReceipt(receiptRegistrationRequestReceipt.CashRegisterCode, receiptRegistrationRequestReceipt.Items?.ToReceiptItems())
                    {
                        HeaderText = receiptRegistrationRequestReceipt.HeaderText,
                        FooterText = receiptRegistrationRequestReceipt.FooterText,
                        Payments = receiptRegistrationRequestReceipt.Payments?.ToReceiptPayments(),
                    };

                // Paragon receipts need IssueDate and ParagonNumber. The ! only silences the
                // nullable warning, so a request without a paragon number throws at .Value here
                // instead of being rejected earlier.
                case ReceiptType.Paragon:
                    return new ParagonReceipt(
                            receiptRegistrationRequestReceipt.CashRegisterCode,
                            receiptRegistrationRequestReceipt.IssueDate,
                            receiptRegistrationRequestReceipt.ParagonNumber!.Value,
                            receiptRegistrationRequestReceipt.Items?.ToReceiptItems()
                        )
                    {
                        HeaderText = receiptRegistrationRequestReceipt.HeaderText,
                        FooterText = receiptRegistrationRequestReceipt.FooterText,
                        Payments = receiptRegistrationRequestReceipt.Payments?.ToReceiptPayments(),
                    };

                case ReceiptType.Invoice:
                    // Invoice receipts get no item list, and their total comes from Amount. Its !
                    // suppresses only the compile-time nullable warning.
                    return new InvoiceReceipt(receiptRegistrationRequestReceipt.CashRegisterCode, receiptRegistrationRequestReceipt.InvoiceNumber, receiptRegistrationRequestReceipt.Amount!)
                    {
                        HeaderText = receiptRegistrationRequestReceipt.HeaderText,
                        FooterText = receiptRegistrationRequestReceipt.FooterText,
                        Payments = receiptRegistrationRequestReceipt.Payments?.ToReceiptPayments(),
                    };

                // InvoiceParagon combines the invoice and paragon inputs: issue date, invoice
                // number, paragon number and amount, again with no items.
                case ReceiptType.InvoiceParagon:
                    return new InvoiceParagonReceipt(
                            receiptRegistrationRequestReceipt.CashRegisterCode,
                            receiptRegistrationRequestReceipt.IssueDate,
                            receiptRegistrationRequestReceipt.InvoiceNumber!,
                            receiptRegistrationRequestReceipt.ParagonNumber!.Value,
                            receiptRegistrationRequestReceipt.Amount!
                        )
                    {
                        HeaderText = receiptRegistrationRequestReceipt.HeaderText,
                        FooterText = receiptRegistrationRequestReceipt.FooterText,
                        Payments = receiptRegistrationRequestReceipt.Payments?.ToReceiptPayments(),
                    };

                // Deposit and Withdraw set only the amount and texts, so any Items or Payments in
                // the request are ignored for these types.
                case ReceiptType.Deposit:
                    return new DepositReceipt(receiptRegistrationRequestReceipt.CashRegisterCode, receiptRegistrationRequestReceipt.Amount!)
                    {
                        HeaderText = receiptRegistrationRequestReceipt.HeaderText,
                        FooterText = receiptRegistrationRequestReceipt.FooterText,
                    };

                case ReceiptType.Withdraw:
                    return new WithdrawReceipt(receiptRegistrationRequestReceipt.CashRegisterCode, receiptRegistrationRequestReceipt.Amount!)
                    {
                        HeaderText = receiptRegistrationRequestReceipt.HeaderText,
                        FooterText = receiptRegistrationRequestReceipt.FooterText,
                    };

                // Any ReceiptType value not listed above, such as an undefined enum number, throws
                // here instead of returning null.
                default:
                    throw new InvalidOperationException("Invalid receipt type");
            }
        }
    }
}
