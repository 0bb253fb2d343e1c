/*
 * Flattens a registration receipt into its JSON form. Scalars are copied directly, while items,
 * payments and customer are wrapped in their own DTOs. A VAT tax summary is computed from the
 * model's items rather than from the DTO list. Under opt-in serialization, Always means the key
 * must be present and non-null, AllowNull means the key must be present but may be null, and
 * Default means the key may be omitted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public sealed class ReceiptRegistrationDataDTO : RegistrationDataDTO
{
  public ReceiptRegistrationDataDTO()
  {
  }

  public ReceiptRegistrationDataDTO(ReceiptRegistrationRequestReceipt receipt)
    : base(receipt)
  {
    if (receipt is null)
    {
      throw new ArgumentNullException(nameof(receipt));
    }

    // A null Items or Payments on the receipt stays null here instead of becoming an empty list.
    List<ReceiptItemDTO> items = receipt.Items?.Select(i => new ReceiptItemDTO(i)).ToList();
    // The summary is computed only when items exist; with no items, both Items and
    // VatRatesTaxSummary are null.
    VatRatesTaxSummaryDTO taxSummary = receipt.Items != null ? new VatRatesTaxSummaryDTO(VatRatesTaxSummary.Create(receipt.Items)) : null;
    List<ReceiptPaymentDTO> payments = receipt.Payments?.Select(i => new ReceiptPaymentDTO(i)).ToList();
    CustomerDTO customer = receipt.Customer != null ? new CustomerDTO(receipt.Customer) : null;

    Amount = receipt.Amount;
    RoundingAmount = receipt.RoundingAmount;
    IssueDate = receipt.IssueDate;
    CreateDate = receipt.CreateDate;
    ReceiptNumber = receipt.ReceiptNumber;
    InvoiceNumber = receipt.InvoiceNumber;
    ParagonNumber = receipt.ParagonNumber;
    // DIC, CreateDate and CashRegisterCode are not declared in this class, so they come from an
    // inherited type and follow its serialization rules.
    DIC = receipt.DIC;
    ICDPH = receipt.ICDPH;
    ICO = receipt.ICO;
    Customer = customer;
    CashRegisterCode = receipt.CashRegisterCode;
    BasicVatAmount = receipt.BasicVatAmount;
    ReducedVatAmount = receipt.ReducedVatAmount;
    SecondReducedVatAmount = receipt.SecondReducedVatAmount;
    TaxFreeAmount = receipt.TaxFreeAmount;
    NonTaxableAmount = receipt.NonTaxableAmount;
    ReceiptType = receipt.ReceiptType;
    TaxBaseBasic = receipt.TaxBaseBasic;
    TaxBaseReduced = receipt.TaxBaseReduced;
    TaxBaseSecondReduced = receipt.TaxBaseSecondReduced;
    Items = items;
    VatRatesTaxSummary = taxSummary;
    OKP = receipt.OKP;
    PKP = receipt.PKP;
    Payments = payments;
    HeaderText = receipt.HeaderText;
    FooterText = receipt.FooterText;
  }

  [JsonProperty(Required = Required.Always)]
  public ReceiptType ReceiptType { get; set; }

  [JsonProperty(Required = Required.Always)]
  public decimal Amount { get; set; }

  /// <summary>
  /// May be omitted from the JSON, in which case the value stays at 0.
  /// </summary>
  [JsonProperty(Required = Required.Default)]
  public decimal RoundingAmount { get; set; }

  [JsonProperty(Required = Required.Always)]
  public DateTimeOffset IssueDate { get; set; }

  [JsonProperty(Required = Required.Always)]
  public uint ReceiptNumber { get; set; }

  [JsonProperty(Required = Required.AllowNull)]
  public string InvoiceNumber { get; set; }

  /// <summary>
  /// A missing key fails deserialization, but an explicit null is accepted.
  /// </summary>
  [JsonProperty(Required = Required.AllowNull)]
  public uint? ParagonNumber { get; set; }

  [JsonProperty(Required = Required.AllowNull)]
  public string ICDPH { get; set; }

  [JsonProperty(Required = Required.AllowNull)]
  public string ICO { get; set; }

  /// <summary>
  /// Contains information about a customer.
  /// </summary>
  [JsonProperty(Required = Required.AllowNull)]
  public CustomerDTO Customer { get; set; }

  [JsonProperty(Required = Required.AllowNull)]
  public decimal? BasicVatAmount { get; set; }

  [JsonProperty(Required = Required.AllowNull)]
  public decimal? ReducedVatAmount { get; set; }

  [JsonProperty(Required = Required.AllowNull)]
  public decimal? SecondReducedVatAmount { get; set; }

  [JsonProperty(Required = Required.AllowNull)]
  public decimal? TaxFreeAmount { get; set; }

  [JsonProperty(Required = Required.AllowNull)]
  public decimal? NonTaxableAmount { get; set; }

  [JsonProperty(Required = Required.AllowNull)]
  public decimal? TaxBaseBasic { get; set; }

  [JsonProperty(Required = Required.AllowNull)]
  public decimal? TaxBaseReduced { get; set; }

  [JsonProperty(Required = Required.AllowNull)]
  public decimal? TaxBaseSecondReduced { get; set; }

  [JsonProperty(Required = Required.AllowNull)]
  public List<ReceiptItemDTO> Items { get; set; }

  [JsonProperty(Required = Required.AllowNull)]
  public VatRatesTaxSummaryDTO VatRatesTaxSummary { get; set; }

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
}
