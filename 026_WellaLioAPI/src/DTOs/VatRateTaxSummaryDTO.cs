/*
 * Copies one VAT rate's base, VAT amount and total into JSON properties, with the rate held as a
 * nullable decimal.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    public sealed class VatRateTaxSummaryDTO
    {
        public VatRateTaxSummaryDTO()
        {
        }

        public VatRateTaxSummaryDTO(VatRateTaxSummary data)
        {
            // data is dereferenced without a null check, so it must not be null.
            VatRate = data.VatRate.ToDecimal();
            TotalAmount = data.TotalAmount;
            VatAmount = data.VatAmount;
            VatBase = data.VatBase;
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
