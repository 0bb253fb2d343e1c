/*
 * Retail price entry that flattens its properties into a RetailPrices document node at a level
 * chosen by the caller. The order of the array fixes the column order of the exported line.
 */
using CyroRex.KrosOmegaClient.Attributes;
using CyroRex.KrosOmegaClient.Models.Documents;

namespace CyroRex.KrosOmegaClient.Models
{
    public class StockItemRetailPriceInfo
    {
        public long? ID { get; set; }

        public long? SerialNumber { get; set; }

        public string Code { get; set; }

        public string Title { get; set; }

        public decimal? Margin { get; set; }

        public decimal? Rounding { get; set; }

        public StockItemRetailPriceCalculationType? CalculationType { get; set; }

        public decimal? RetailPrice { get; set; }

        public string Currency { get; set; }

        public long? VariableMarginID { get; set; }

        public long? VariableExchangeRateID { get; set; }

        public decimal? ExchangeRate { get; set; }

        public decimal? RetailPriceWithVAT { get; set; }

        public StockItemRetailPriceType? RetailPriceType { get; set; }

        internal IDocumentNode AsDocumentNode(byte level)
        {
            // Fourteen fields in fixed positions, so moving one shifts every later column. Null
            // properties stay null and export as empty fields, and the null-conditional calls stop
            // Crop and ToExportString from running on absent values. Title goes through Crop with
            // 50 and Currency with 5.
            object[] args = {
                this.ID,
                this.SerialNumber,
                this.Code,
                this.Title?.Crop(50),
                this.Margin,
                this.Rounding,
                this.CalculationType?.ToExportString(),
                this.RetailPrice,
                this.Currency?.Crop(5),
                this.VariableMarginID,
                this.VariableExchangeRateID,
                this.ExchangeRate,
                this.RetailPriceWithVAT,
                this.RetailPriceType?.ToExportString()
            };

            return new DocumentNode(level, DocumentNodeType.RetailPrices, args);
        }
    }
}
