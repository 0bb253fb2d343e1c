/*
 * Converts a receipt registration request receipt between its domain model and a mutable,
 * property-per-field form for storage. The model constructor copies every value across and
 * rebuilds the item and payment lists as item and payment DTOs.
 * ToReceiptRegistrationRequestReceipt runs the other way: it turns the lists back into
 * ReceiptItems and ReceiptPayments and normalises the invoice number. It then fills a data object
 * through one local binding routine. That object is checked against the newer rules and, if it
 * fails them, rebuilt with the v1 validator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs
{
    internal sealed class ReceiptRegistrationRequestReceiptDTO
    {
        /// <summary>
        /// Leaves every property at its default, so Items, Payments and the text fields stay null
        /// until they are set one by one.
        /// </summary>
        public ReceiptRegistrationRequestReceiptDTO()
        {
            
        }

        public ReceiptRegistrationRequestReceiptDTO(
            ReceiptRegistrationRequestReceipt model)
        {
            // A null model throws here, before any property is read.
            if (model == default(ReceiptRegistrationRequestReceipt))
            {
                throw new ArgumentNullException(nameof(model));
            }

            Amount = model.Amount;
            RoundingAmount = model.RoundingAmount;
            BasicVatAmount = model.BasicVatAmount;
            CashRegisterCode = model.CashRegisterCode;
            CreateDate = model.CreateDate;
            DIC = model.DIC;
            FooterText = model.FooterText;
            HeaderText = model.HeaderText;
            ICDPH = model.ICDPH;
            ICO = model.ICO;
            InvoiceNumber = model.InvoiceNumber;
            IssueDate = model.IssueDate;
            // A null item list on the model leaves Items null instead of becoming an empty list;
            // the reverse conversion keeps that null.
            if (model.Items != null)
            {
                // Each ReceiptItem is wrapped in its own ReceiptItemDTO and copied into a new
                // list, so later changes to Items do not touch the model's collection.
                var items = model.Items.Select<ReceiptItem, ReceiptItemDTO>(i => new ReceiptItemDTO(i));
                Items = new List<ReceiptItemDTO>(items);
            }
            ParagonNumber = model.ParagonNumber;
            if (model.Payments != null)
            {
                var payments = model.Payments.Select<ReceiptPayment, ReceiptPaymentDTO>(i => new ReceiptPaymentDTO(i));
                Payments = new List<ReceiptPaymentDTO>(payments);
            }
            ReceiptNumber = model.ReceiptNumber;
            ReceiptType = model.ReceiptType;
            ReducedVatAmount = model.ReducedVatAmount;
            SecondReducedVatAmount = model.SecondReducedVatAmount;
            TaxBaseBasic = model.TaxBaseBasic;
            TaxBaseReduced = model.TaxBaseReduced;
            TaxBaseSecondReduced = model.TaxBaseSecondReduced;
            TaxFreeAmount = model.TaxFreeAmount;
            NonTaxableAmount = model.NonTaxableAmount;
            OKP = model.OKP;
            PKP = model.PKP;
        }

        public decimal Amount { get; set; }

        /// <summary>
        /// Nullable here, while the reverse conversion writes a missing value as zero.
        /// </summary>
        public decimal? RoundingAmount { get; set; }

        public decimal? BasicVatAmount { get; set; }

        public string CashRegisterCode { get; set; }

        public DateTimeOffset CreateDate { get; set; }

        public string DIC { get; set; }

        public string FooterText { get; set; }

        public string HeaderText { get; set; }

        public string ICDPH { get; set; }

        public string ICO { get; set; }

        public string InvoiceNumber { get; set; }

        public DateTimeOffset IssueDate { get; set; }

        public List<ReceiptItemDTO> Items { get; set; }

        public uint? ParagonNumber { get; set; }

        public List<ReceiptPaymentDTO> Payments { get; set; }

        public uint ReceiptNumber { get; set; }

        public ReceiptType ReceiptType { get; set; }

        public decimal? ReducedVatAmount { get; set; }

        public decimal? SecondReducedVatAmount { get; set; }

        public decimal? TaxBaseBasic { get; set; }

        public decimal? TaxBaseReduced { get; set; }

        public decimal? TaxBaseSecondReduced { get; set; }

        public decimal? TaxFreeAmount { get; set; }

        public decimal? NonTaxableAmount { get; set; }

        public string OKP { get; set; }

        public string PKP { get; set; }

        /// <summary>
        /// Rebuilds the domain receipt; null Items or Payments become null collections, not empty
        /// ones.
        /// </summary>
        public ReceiptRegistrationRequestReceipt ToReceiptRegistrationRequestReceipt()
        {
            var items = Items?
                .Select(i => i.ToReceiptItem())
                .ToList();
            // Items and Payments go through the same null-preserving conversion, so a null list
            // reaches the data object as null.
            ReceiptItems receiptItems = items == null ? null : new ReceiptItems(items);

            var payments = Payments?
                .Select(i => i.ToReceiptPayment())
                .ToList();
            ReceiptPayments receiptPayments = payments == null ? null : new ReceiptPayments(payments);

            // A null invoice number, or one that passes InvoiceNumber.IsValid, is kept exactly as
            // stored; any other value is trimmed. For example, if "  " is rejected, it trims to ""
            // and then maps to no invoice number below.
            var validInvoiceNumber = InvoiceNumber == default(string) || WellaLio.InvoiceNumber.IsValid(InvoiceNumber)
                ? InvoiceNumber
                : InvoiceNumber.Trim();
            // An empty or null result becomes the default InvoiceNumber rather than an
            // InvoiceNumber built from empty text.
            InvoiceNumber receiptInvoiceNumber = string.IsNullOrEmpty(validInvoiceNumber)
                ? default
                : new InvoiceNumber(validInvoiceNumber);

            // Local routine so the same property mapping can fill both the newer-rules instance
            // and the v1-validator instance without repeating it.
            void BindTo(ReceiptRegistrationRequestReceiptData d)
            {
                if (d == null)
                {
                    throw new ArgumentNullException(nameof(d));
                }

                d.Amount = Amount;
                // A null rounding amount is written as zero.
                d.RoundingAmount = RoundingAmount ?? default;
                d.BasicVatAmount = BasicVatAmount;
                d.CashRegisterCode = CashRegisterCode;
                d.CreateDate = CreateDate;
                d.DIC = DIC;
                d.FooterText = FooterText;
                d.HeaderText = HeaderText;
                d.ICDPH = ICDPH;
                d.ICO = ICO;
                d.InvoiceNumber = receiptInvoiceNumber;
                d.IssueDate = IssueDate;
                d.Items = receiptItems;
                d.ParagonNumber = ParagonNumber;
                d.Payments = receiptPayments;
                d.ReceiptNumber = ReceiptNumber;
                d.ReceiptType = ReceiptType;
                d.ReducedVatAmount = ReducedVatAmount;
                d.SecondReducedVatAmount = SecondReducedVatAmount;
                d.TaxBaseBasic = TaxBaseBasic;
                d.TaxBaseReduced = TaxBaseReduced;
                d.TaxBaseSecondReduced = TaxBaseSecondReduced;
                d.TaxFreeAmount = TaxFreeAmount;
                d.NonTaxableAmount = NonTaxableAmount;
                d.OKP = OKP;
                d.PKP = PKP;
            }

            // try validation rules v2 first
            var data = new ReceiptRegistrationRequestReceiptData();
            // All fields must be bound before IsValid is called, since validation reads the filled
            // object.
            BindTo(data);

            // in case this is not compatible, use v1 validation rules
            if (!data.IsValid())
            {
                // A fresh instance is needed because the v1 rules are set when the object is
                // created; the v1 result is returned without another IsValid check.
                data = ReceiptRegistrationRequestReceiptData.CreateUsingV1Validator();
                BindTo(data);
            }

            return new ReceiptRegistrationRequestReceipt(data);
        }
    }
}
