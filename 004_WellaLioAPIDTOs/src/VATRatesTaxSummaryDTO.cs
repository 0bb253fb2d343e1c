/*
 * Flattens a VAT summary model into decimal totals plus one entry per VAT rate for JSON output;
 * the summary's properties are read-only and set once in its constructor.
 */
using Newtonsoft.Json;
using System.Linq;
using System.Collections.Generic;

namespace WellaLio.API.DTOs
{
  public sealed class VatRatesTaxSummaryDTO
  {
    public VatRatesTaxSummaryDTO(VatRatesTaxSummary data)
    {
      this.TotalVatBase = (decimal)data.TotalVatBase;
      this.TotalVatAmout = (decimal)data.TotalVatAmout;
      this.TotalTaxableAmount = (decimal)data.TotalTaxableAmount;
      this.TotalNonTaxableAmount = (decimal)data.TotalNonTaxableAmount;
      this.TotalAmount = (decimal)data.TotalAmount;
      // The model is enumerated directly to get its per-rate entries, and ToList builds a new list
      // of new DTOs, so later changes to the model's items do not reach this list.
      this.Items = data.Select(i => new VatRateTaxSummaryDTO(i)).ToList();
    }

    [JsonProperty]
    public decimal TotalVatBase { get; }

    [JsonProperty]
    public decimal TotalVatAmout { get; }

    [JsonProperty]
    public decimal TotalTaxableAmount { get; }

    [JsonProperty]
    public decimal TotalNonTaxableAmount { get; }

    [JsonProperty]
    public decimal TotalAmount { get; }

    [JsonProperty]
    public List<VatRateTaxSummaryDTO> Items { get; }
  }

  public sealed class VatRateTaxSummaryDTO
  {
    public VatRateTaxSummaryDTO(VatRateTaxSummary data)
    {
      // VatRate goes through ToDecimal rather than a cast, and unlike the amounts its property is
      // nullable.
      this.VatRate = data.VatRate.ToDecimal();
      this.TotalAmount = (decimal)data.TotalAmount;
      this.VatAmount = (decimal)data.VatAmount;
      this.VatBase = (decimal)data.VatBase;
    }

    [JsonProperty]
    public decimal? VatRate { get; set; }

    [JsonProperty]
    public decimal VatBase { get; set; }

    [JsonProperty]
    public decimal VatAmount { get; set; }

    [JsonProperty]
    public decimal TotalAmount { get; set; }
  }
}
