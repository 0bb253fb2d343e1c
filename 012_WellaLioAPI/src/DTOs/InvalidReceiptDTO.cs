/*
 * Maps a JSON invalid-receipt payload onto an InvalidReceipt model. ToReceipt runs
 * InvalidReceiptDTOValidator over the DTO, converts the item and payment lists, and copies the
 * header and footer text. ToModel exposes the same conversion through the ReceiptBase type. The
 * validator adds item and payment rules to those it inherits from ReceiptBaseDTOValidator.
 */
using FluentValidation;

using Newtonsoft.Json;

using WellaLio.Core.Data;
using WellaLio.Core.Data.Validation;
using WellaLio.Core.Validation.Helpers;

using System;
using System.Collections.Generic;

namespace WellaLio.API.DTOs
{
   [JsonObject(MemberSerialization.OptIn)]
   public sealed class InvalidReceiptDTO : ReceiptBaseDTO
   {
      [JsonProperty(Required=Required.Always)]
      public List<ReceiptItemDTO> Items { get; set; }
      [JsonProperty]
      public List<ReceiptPaymentDTO> Payments { get; set; }

      public InvalidReceipt ToReceipt()
      {
         Validator.EnsureValidity<InvalidReceiptDTOValidator, InvalidReceiptDTO>(this);

         ReceiptItems items = Items?.ToModels();
         // Payments is optional, so a null list stays null on the model rather than being
         // converted.
         ReceiptPayments payments = Payments?.ToModels();

         InvalidReceipt receipt = new InvalidReceipt(CashRegisterCode,items)
         {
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

   public sealed class InvalidReceiptDTOValidator : ReceiptBaseDTOValidator<InvalidReceiptDTO>
   {
      public static InvalidReceiptDTOValidator Instance { get; } = new InvalidReceiptDTOValidator();

      public InvalidReceiptDTOValidator()
      {
         Validators.ItemsCount(RuleFor(m => m.Items));
         
         this.RuleForEach(m => m.Items)
            .SetValidator(ReceiptItemDTOValidator.Instance)
            .When(m => m.Items != null);

         // Up to 49 payments pass and exactly 50 fails. Null or empty lists skip every payment
         // rule.
         RuleFor(m => m.Payments)
            .Must(m => m.Count < 50).When(m => m.Payments != null && m.Payments.Count>0);
         this.RuleForEach(m => m.Payments)
            .SetValidator(WellaLio.API.Validators.ReceiptPaymentDTOValidator.Instance)
            .When(m => m.Payments != null && m.Payments.Count > 0);
         // Overpaying is allowed: items totalling 100 with payments of 60 and 50 pass, while 60
         // and 30 fail.
         RuleFor(m => m.Payments)
            .Must((receipt,payments) => payments.GetTotalAmount() >= receipt.Items.GetTotalAmount())
            .When(m => m.Items != null && m.Payments != null && m.Payments.Count > 0);
      }
   }
}
