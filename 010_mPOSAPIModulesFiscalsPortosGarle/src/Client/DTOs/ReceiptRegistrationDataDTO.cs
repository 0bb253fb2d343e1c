/*
 * Holds the receipt data inside the request part of a registration result and turns it into the
 * core ReceiptRegistrationRequestReceipt. It is only built from JSON and has no constructor from
 * the model. ToModel maps each field into a ReceiptRegistrationRequestReceiptData, together with
 * the cash register code, create date and DIC inherited from RegistrationRequestDataDTO, and then
 * constructs the receipt. Items, payments and customer are converted through their own DTOs'
 * ToModel methods.
 */
using System.Collections.Generic;
using System.Linq;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal sealed class ReceiptRegistrationDataDTO : RegistrationRequestDataDTO
    {
        public ReceiptRegistrationDataDTO()
        { }

        [Newtonsoft.Json.JsonProperty("receiptType", Required = Newtonsoft.Json.Required.Always)]
        public WellaLio.Core.Data.ReceiptType ReceiptType { get; set; }
        [Newtonsoft.Json.JsonProperty("amount", Required = Newtonsoft.Json.Required.Always)]
        public decimal Amount { get; set; }
        /// <summary>
        /// AllowNull still requires the key to be present. Because the type is a non-nullable
        /// decimal, an explicit JSON null is skipped and the value stays zero.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("roundingAmount", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal RoundingAmount { get; set; }
        [Newtonsoft.Json.JsonProperty("issueDate", Required = Newtonsoft.Json.Required.Always)]
        public System.DateTime IssueDate { get; set; }
        /// <summary>
        /// Declared as uint, so a negative receipt number in the JSON cannot be read into it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("receiptNumber", Required = Newtonsoft.Json.Required.Always)]
        public uint ReceiptNumber { get; set; }


        /// <summary>
        /// From here on, AllowNull means each key must appear in the JSON but may carry null; an
        /// absent key fails deserialization just like a missing required one.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("invoiceNumber", Required = Newtonsoft.Json.Required.AllowNull)]
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// Nullable uint so that an explicit null stays distinct from zero.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("paragonNumber", Required = Newtonsoft.Json.Required.AllowNull)]
        public uint? ParagonNumber { get; set; }
        [Newtonsoft.Json.JsonProperty("icdph", Required = Newtonsoft.Json.Required.AllowNull)]
        public string ICDPH { get; set; }
        [Newtonsoft.Json.JsonProperty("ico", Required = Newtonsoft.Json.Required.AllowNull)]
        public string ICO { get; set; }
        [Newtonsoft.Json.JsonProperty("customer", Required = Newtonsoft.Json.Required.AllowNull)]
        public CustomerDTO Customer { get; set; }

        /// <summary>
        /// The VAT and tax-base totals stay nullable and are passed through unchanged, so null is
        /// never turned into zero.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("basicVatAmount", Required = Newtonsoft.Json.Required.AllowNull)]
        public decimal? BasicVatAmount { get; set; }
        [Newtonsoft.Json.JsonProperty("reducedVatAmount", Required = Newtonsoft.Json.Required.AllowNull)]
        public decimal? ReducedVatAmount { get; set; }
        [Newtonsoft.Json.JsonProperty("taxFreeAmount", Required = Newtonsoft.Json.Required.AllowNull)]
        public decimal? TaxFreeAmount { get; set; }
        [Newtonsoft.Json.JsonProperty("taxBaseBasic", Required = Newtonsoft.Json.Required.AllowNull)]
        public decimal? TaxBaseBasic { get; set; }
        [Newtonsoft.Json.JsonProperty("taxBaseReduced", Required = Newtonsoft.Json.Required.AllowNull)]
        public decimal? TaxBaseReduced { get; set; }

        /// <summary>
        /// A null items or payments list is allowed and maps to a null collection in ToModel, not
        /// an empty one.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("items", Required = Newtonsoft.Json.Required.AllowNull)]
        public List<ReceiptItemDTO> Items { get; set; }
        [Newtonsoft.Json.JsonProperty("payments", Required = Newtonsoft.Json.Required.AllowNull)]
        public List<ReceiptPaymentDTO> Payments { get; set; }

        [Newtonsoft.Json.JsonProperty("headerText", Required = Newtonsoft.Json.Required.AllowNull)]
        public string HeaderText { get; set; }
        [Newtonsoft.Json.JsonProperty("footerText", Required = Newtonsoft.Json.Required.AllowNull)]
        public string FooterText { get; set; }

        /// <summary>
        /// OKP and PKP are required: both keys must be present with non-null values.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("okp", Required = Newtonsoft.Json.Required.Always)]
        public string OKP { get; set; }
        [Newtonsoft.Json.JsonProperty("pkp", Required = Newtonsoft.Json.Required.Always)]
        public string PKP { get; set; }

        /// <summary>
        /// Conversion only copies fields and does not check the totals against the items or
        /// payments.
        /// </summary>
        public WellaLio.Core.Data.ReceiptRegistrationRequestReceipt ToModel()
        {
            // Each ReceiptItemDTO is converted with its own ToModel, and the resulting sequence
            // goes to ProjectTo, whose lambda wraps it in a ReceiptItems collection; a null list
            // short-circuits to null. Payments follow the same path.
            var items = this.Items?.Select(i => i.ToModel()).ProjectTo(i => new WellaLio.Core.Data.ReceiptItems(i));
            var payments = this.Payments?.Select(i => i.ToModel()).ProjectTo(i => new WellaLio.Core.Data.ReceiptPayments(i));
            // A null customer stays null through the conditional call.
            var customer = this.Customer?.ToModel();

            var data = new WellaLio.ReceiptRegistrationRequestReceiptData
            {
                CashRegisterCode = this.CashRegisterCode,
                CreateDate = this.CreateDate,
                DIC = this.DIC,
                OKP = this.OKP,
                PKP = this.PKP,
                ReceiptType = this.ReceiptType,
                Amount = this.Amount,
                RoundingAmount = this.RoundingAmount,
                IssueDate = this.IssueDate,
                ReceiptNumber = this.ReceiptNumber,
                InvoiceNumber = this.InvoiceNumber,
                ParagonNumber = this.ParagonNumber,
                ICDPH = this.ICDPH,
                ICO = this.ICO,
                Customer = customer,
                BasicVatAmount = this.BasicVatAmount,
                ReducedVatAmount = this.ReducedVatAmount,
                TaxFreeAmount = this.TaxFreeAmount,
                TaxBaseBasic = this.TaxBaseBasic,
                TaxBaseReduced = this.TaxBaseReduced,
                Items = items,
                Payments = payments,
                HeaderText = this.HeaderText,
                FooterText = this.FooterText,
            };

            return new WellaLio.Core.Data.ReceiptRegistrationRequestReceipt(data);
        }
    }
}
