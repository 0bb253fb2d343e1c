/*
 * Maps a JSON invoice-with-paragon payload onto an InvoiceParagonReceipt model. ToReceipt runs
 * InvoiceParagonReceiptDTOValidator first and then converts the optional customer and payments. It
 * passes the required issue date, invoice number, paragon number and amount to the constructor and
 * copies the header and footer text. ToModel returns the same result typed as ReceiptBase. The
 * validator adds field checks from the core data types to the rules it inherits.
 */
using FluentValidation;

using Newtonsoft.Json;

using WellaLio.API.Validators;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Validation;
using WellaLio.Core.Validation.Helpers;

using System;
using System.Collections.Generic;

namespace WellaLio.API.DTOs
{
   [JsonObject(MemberSerialization.OptIn)]
   public sealed class InvoiceParagonReceiptDTO : ReceiptBaseDTO
   {
      [JsonProperty(Required=Required.Always)]
      public DateTimeOffset IssueDate { get; set; }
      [JsonProperty(Required=Required.Always)]
      public string InvoiceNumber { get; set; }
      [JsonProperty(Required=Required.Always)]
      public uint ParagonNumber { get; set; }
      [JsonProperty(Required=Required.Always)]
      public decimal Amount { get; set; }
      [JsonProperty]
      public List<ReceiptPaymentDTO> Payments { get; set; }
      [JsonProperty]
      public CustomerDTO Customer { get; set; }

      public InvoiceParagonReceipt ToReceipt()
      {
         Validator.EnsureValidity<InvoiceParagonReceiptDTOValidator, InvoiceParagonReceiptDTO>(this);

         Customer customer = Customer?.ToModel();
         ReceiptPayments payments = Payments?.ToModels();

         InvoiceParagonReceipt receipt = new InvoiceParagonReceipt(CashRegisterCode,IssueDate,InvoiceNumber,ParagonNumber,Amount)
         {
            Customer=customer,
            Payments=payments,
            HeaderText=HeaderText,
            FooterText=FooterText
         };
         return receipt;
      }

      internal override ReceiptBase ToModel()
      {
         return this.ToReceipt();
      }
   }

   public sealed class InvoiceParagonReceiptDTOValidator : ReceiptBaseDTOValidator<InvoiceParagonReceiptDTO>
   {
      public static InvoiceParagonReceiptDTOValidator Instance { get; } = new InvoiceParagonReceiptDTOValidator();

      public InvoiceParagonReceiptDTOValidator()
      {
         // StopOnFirstFailure keeps a null invoice number from reaching InvoiceNumber.IsValid, so
         // only the NotNull failure is reported.
         RuleFor(m => m.InvoiceNumber)
            .Cascade(CascadeMode.StopOnFirstFailure)
            .NotNull()
            .Must(InvoiceNumber.IsValid);

         RuleFor(m => m.ParagonNumber)
            .Must(ParagonNumber.IsValid);

         RuleFor(m => m.Amount)
            .Must(Amount.IsValid);

         // Customer is optional; when it is present, the shared customer validator checks its
         // fields.
         RuleFor(m => m.Customer)
            .SetValidator(m => CustomerDTOValidator.Instance)
            .When(m => m.Customer != null);

         // Payment rules run only when at least one payment exists, and a list of 50 or more is
         // rejected.
         RuleFor(m => m.Payments)
            .Must(m => m.Count < 50).When(m => m.Payments != null && m.Payments.Count>0);
         this.RuleForEach(m => m.Payments)
            .SetValidator(WellaLio.API.Validators.ReceiptPaymentDTOValidator.Instance)
            .When(m => m.Payments != null && m.Payments.Count > 0);
         // Payments must cover the declared amount: with Amount 100, payments of 60 and 50 pass,
         // while 60 and 30 fail.
         RuleFor(m => m.Payments)
            .Must((receipt, payments) => payments.GetTotalAmount() >= receipt.Amount)
            .When(m => m.Payments != null && m.Payments.Count > 0);
      }
   }
}
