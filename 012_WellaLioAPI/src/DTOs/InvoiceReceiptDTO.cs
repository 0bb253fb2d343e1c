/*
 * Maps a JSON invoice payload onto an InvoiceReceipt model. ToReceipt validates the DTO with
 * InvoiceReceiptDTOValidator and converts the optional customer and payments. It then builds the
 * receipt from the register code, invoice number and amount, plus the header and footer text.
 * ToModel exposes that conversion as a ReceiptBase.
 */
using Newtonsoft.Json;

using WellaLio.API.Validators;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Validation;
using WellaLio.Core.Validation.Helpers;

using System.Collections.Generic;

namespace WellaLio.API.DTOs
{
   [JsonObject(MemberSerialization.OptIn)]
   public sealed class InvoiceReceiptDTO : ReceiptBaseDTO
   {
      [JsonProperty(Required=Required.Always)]
      public decimal Amount { get; set; }
      [JsonProperty(Required=Required.Always)]
      public string InvoiceNumber { get; set; }
      [JsonProperty]
      public List<ReceiptPaymentDTO> Payments { get; set; }
      [JsonProperty]
      public CustomerDTO Customer { get; set; }

      public InvoiceReceipt ToReceipt()
      {
         Validator.EnsureValidity<InvoiceReceiptDTOValidator, InvoiceReceiptDTO>(this);

         // The null-conditional calls leave Customer and Payments null on the model when they are
         // absent from the JSON.
         Customer customer = Customer?.ToModel();
         ReceiptPayments payments = Payments?.ToModels();

         InvoiceReceipt receipt = new InvoiceReceipt(CashRegisterCode,InvoiceNumber,Amount)
         {
            Payments=payments,
            Customer=customer,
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
}
