/*
 * JSON shape of the data for a receipt registration, filled from a
 * ReceiptRegistrationRequestReceipt. The base constructor receives the receipt, and DIC,
 * CreateDate and CashRegisterCode are assigned here but declared on the base. Model value types
 * are unwrapped into strings, numbers and nullable numbers, while items, payments and customer are
 * wrapped in their own DTOs.
 */
using Newtonsoft.Json;
using WellaLio.Core;
using WellaLio.Core.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.API.DTOs
{
  /// <summary>
  /// Registration data DTO.
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public sealed class ReceiptRegistrationDataDTO : RegistrationDataDTO
  {
    #region Ctor

    public ReceiptRegistrationDataDTO()
    {
    }

    public ReceiptRegistrationDataDTO(ReceiptRegistrationRequestReceipt receipt)
      : base(receipt)
    {
      if (receipt == null)
        throw new ArgumentNullException(nameof(receipt));

      // The null-conditional skips both Select and ToList, so a receipt without items gives null
      // rather than an empty list; AllowNull on Items accepts that.
      var items = receipt.Items
        ?.Select(i => new ReceiptItemDTO(i))
        .ToList();

      // Same null handling as items: absent payments stay null.
      var payments = receipt.Payments
        ?.Select(i => new ReceiptPaymentDTO(i))
        .ToList();

      // A missing customer stays null, which the AllowNull Customer property accepts.
      var customer = receipt.Customer != null ? new CustomerDTO(receipt.Customer) : null;

      Amount = (decimal)receipt.Amount;
      IssueDate = receipt.IssueDate;
      CreateDate = receipt.CreateDate;
      ReceiptNumber = (uint)receipt.ReceiptNumber;
      InvoiceNumber = (string)receipt.InvoiceNumber;
      // Paragon number and the VAT and tax base amounts stay nullable, so an absent value is
      // serialized as null rather than zero.
      ParagonNumber = (uint?)receipt.ParagonNumber;
      DIC = (string)receipt.DIC;
      ICDPH = (string)receipt.ICDPH;
      ICO = (string)receipt.ICO;
      Customer = customer;
      CashRegisterCode = (string)receipt.CashRegisterCode;
      BasicVatAmount = (decimal?)receipt.BasicVatAmount;
      ReducedVatAmount = (decimal?)receipt.ReducedVatAmount;
      TaxFreeAmount = (decimal?)receipt.TaxFreeAmount;
      ReceiptType = receipt.ReceiptType;
      TaxBaseBasic = (decimal?)receipt.TaxBaseBasic;
      TaxBaseReduced = (decimal?)receipt.TaxBaseReduced;
      Items = items;
      OKP = (string)receipt.OKP;
      PKP = (string)receipt.PKP;
      Payments = payments;
      HeaderText = (string)receipt.HeaderText;
      FooterText = (string)receipt.FooterText;
    }

    #endregion

    #region Props

    /// <summary>
    /// Required.Always makes Json.NET reject a missing or null value during deserialization or
    /// serialization.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public ReceiptType ReceiptType { get; set; }

    [JsonProperty(Required = Required.Always)]
    public decimal Amount { get; set; }

    [JsonProperty(Required = Required.Always)]
    public DateTimeOffset IssueDate { get; set; }

    [JsonProperty(Required = Required.Always)]
    public uint ReceiptNumber { get; set; }

    /// <summary>
    /// Required.AllowNull means the property must be present in the JSON but may be null.
    /// </summary>
    [JsonProperty(Required = Required.AllowNull)]
    public string InvoiceNumber { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public uint? ParagonNumber { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public string ICDPH { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public string ICO { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public CustomerDTO Customer { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public decimal? BasicVatAmount { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public decimal? ReducedVatAmount { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public decimal? TaxFreeAmount { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public decimal? TaxBaseBasic { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public decimal? TaxBaseReduced { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public List<ReceiptItemDTO> Items { get; set; }

    /// <summary>
    /// OKP and PKP are the only string properties in this class that must be present and non-null.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public string OKP { get; set; }

    [JsonProperty(Required = Required.Always)]
    public string PKP { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public List<ReceiptPaymentDTO> Payments { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public string HeaderText { get; set; }

    [JsonProperty(Required = Required.AllowNull)]
    public string FooterText { get; set; }

    #endregion
  }
}
