/*
 * Copies the overall VAT totals and one VatRateTaxSummaryDTO per rate from a VatRatesTaxSummary.
 * The properties are get-only, so their values are fixed by the copying constructor. The
 * parameterless constructor leaves the totals at zero and Items null.
 */
using Newtonsoft.Json;

using System.Collections.Generic;
using System.Linq;

namespace WellaLio.API.DTOs
{
    public sealed class VatRatesTaxSummaryDTO
    {
        public VatRatesTaxSummaryDTO()
        {
        }

        public VatRatesTaxSummaryDTO(VatRatesTaxSummary data)
        {
            TotalVatBase = data.TotalVatBase;
            TotalVatAmout = data.TotalVatAmout;
            TotalTaxableAmount = data.TotalTaxableAmount;
            TotalNonTaxableAmount = data.TotalNonTaxableAmount;
            TotalAmount = data.TotalAmount;

            // data is enumerated once into a new list, keeping its item order.
            Items = data.Select(i => new VatRateTaxSummaryDTO(i)).ToList();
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
}
