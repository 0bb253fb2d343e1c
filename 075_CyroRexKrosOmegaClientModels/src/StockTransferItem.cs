/*
 * Stock transfer line item whose optional fields are flattened, in a fixed order, into a document
 * node with no type at the caller's level. Strings pass through Crop with per-field limits, enum
 * and bool values go through ToExportString, and numbers go in unchanged.
 */
using CyroRex.KrosOmegaClient.Attributes;
using CyroRex.KrosOmegaClient.Models.Documents;

namespace CyroRex.KrosOmegaClient.Models
{
    public class StockTransferItem
    {
        public string StockItemName { get; set; }

        public decimal? Quantity { get; set; }

        /// <summary>
        /// Not nullable, unlike the other prices, so an unset value still exports as 0.
        /// </summary>
        public decimal UnitPrice { get; set; }

        public string CardNumber { get; set; }

        public decimal? IncidentialUnitCosts { get; set; }

        public decimal? UnitPriceInForeignCurrency { get; set; }

        public decimal? CatalogPriceBrutto { get; set; }

        public decimal? DiscountRate { get; set; }

        public string DerivedMeasurementUnit { get; set; }

        public decimal? DerivedMeasurementUnitQuantity { get; set; }

        public string ExternalCardNumber { get; set; }

        public decimal? Rounding { get; set; }

        public RoundingMethod? RoundingMethod { get; set; }

        public int? VATRate { get; set; }

        public RoundingMethod? SecondaryRoundingMethod { get; set; }

        public decimal? UnitPriceWithVAT { get; set; }

        public bool? PricesAreGivenWithVAT { get; set; }

        public decimal? CatalogUnitPriceBruttoWithVAT { get; set; }

        public decimal? UnitDiscount { get; set; }

        public decimal? UnitDiscountWithVAT { get; set; }

        public string CenterCode { get; set; }

        public string CenterName { get; set; }

        public string OrderCode { get; set; }

        public string OrderName { get; set; }

        public string OperationCode { get; set; }

        public string OperationName { get; set; }

        public string WorkerCode { get; set; }

        public string WorkerName { get; set; }

        public string WorkerSurname { get; set; }

        internal IDocumentNode AsDocumentNode(byte level)
        {
            // Twenty-nine positional fields, so reordering or removing one shifts every later
            // column. Nulls export as empty fields; if the first one, StockItemName, is null,
            // ToExportString replaces it with an empty string. RoundingMethod without this.
            // resolves to the property, not to the enum type.
            object[] args = {
                this.StockItemName?.Crop(200),
                this.Quantity,
                this.UnitPrice,
                this.CardNumber?.Crop(20),
                this.IncidentialUnitCosts,
                this.UnitPriceInForeignCurrency,
                this.CatalogPriceBrutto,
                this.DiscountRate,
                this.DerivedMeasurementUnit?.Crop(5),
                this.DerivedMeasurementUnitQuantity,
                this.ExternalCardNumber?.Crop(20),
                this.Rounding,
                RoundingMethod?.ToExportString(),
                this.VATRate,
                SecondaryRoundingMethod?.ToExportString(),
                this.UnitPriceWithVAT,
                this.PricesAreGivenWithVAT?.ToExportString(),
                this.CatalogUnitPriceBruttoWithVAT,
                this.UnitDiscount,
                this.UnitDiscountWithVAT,
                this.CenterCode?.Crop(5),
                this.CenterName?.Crop(50),
                this.OrderCode?.Crop(5),
                this.OrderName?.Crop(50),
                this.OperationCode?.Crop(5),
                this.OperationName?.Crop(50),
                this.WorkerCode?.Crop(5),
                this.WorkerName?.Crop(30),
                this.WorkerSurname?.Crop(30),
            };

            // No type is passed, so the constructor without a type is chosen and the exported line
            // is R plus the level followed directly by the fields, e.g. R02, a tab, then the item
            // name.
            return new DocumentNode(level, args);
        }
    }
}
