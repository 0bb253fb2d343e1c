/*
 * Turns local PLUs into two export files for the Kros Omega side. One is a stock definition
 * holding a stock item per PLU. The other is an income stock transfer carrying the initial stock
 * quantities. Each public method builds its object graph in memory from the constructor arguments
 * and hands it to an export context that writes the file. Neither method changes the context's
 * state, so they can be called in either order.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Helpers;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Converters;
using CyroRex.KrosOmegaClient.Models;
using Stock = CyroRex.KrosOmegaClient.Models.Stock;
using StockTransfer = CyroRex.KrosOmegaClient.Models.StockTransfer;
using StockTransferType = CyroRex.KrosOmegaClient.Models.StockTransferType;
using StockTransferItem = CyroRex.KrosOmegaClient.Models.StockTransferItem;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Extensions;
using CyroRex.Common.Extensions;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.Models
{
    public class PlusExportContext
    {
        private readonly string krosStockName;
        private readonly string krosStockCode;
        private readonly Plu[] plus;
        private readonly Vat[] vats;
        private readonly VATCategoryConverter vatCategoryConverter;

        /// <summary>
        /// Rejects a null or empty stock name or code and null arrays or converter. The arrays are
        /// kept as given.
        /// </summary>
        public PlusExportContext(string krosStockName, string krosStockCode, Plu[] plus, Vat[] vats, VATCategoryConverter vatCategoryConverter)
        {
            if (krosStockName.IsNullOrEmpty())
                throw new ArgumentNullException(nameof(krosStockName), "Invalid kros stock name.");
            if (krosStockCode.IsNullOrEmpty())
                throw new ArgumentNullException(nameof(krosStockCode), "Invalid kros stock code.");

            this.krosStockName = krosStockName;
            this.krosStockCode = krosStockCode;
            this.plus = plus ?? throw new ArgumentNullException(nameof(plus));
            this.vats = vats ?? throw new ArgumentNullException(nameof(vats));
            this.vatCategoryConverter = vatCategoryConverter ?? throw new ArgumentNullException(nameof(vatCategoryConverter));
        }

        public async Task CreatePlusExportFile(string filePath, CancellationToken cancellationToken)
        {
            if (filePath.IsNullOrEmpty())
                throw new ArgumentNullException(nameof(filePath));

            var stock = CreateStock();

            // The export context takes an array, so the single stock is wrapped in one.
            var exportContext = new StockItemsExportContext(new[] { stock });
            await exportContext.WriteToFileAsync(filePath, cancellationToken);
        }

        public async Task CreateInitialPluStockQuantitiesExportFile(string filePath, CancellationToken cancellationToken)
        {
            if (filePath.IsNullOrEmpty())
                throw new ArgumentNullException(nameof(filePath));

            var transfer = CreateInitialQuantitiesStockTransfer();

            var exportContext = new StockTransferExportContext(new[] { transfer });
            await exportContext.WriteToFileAsync(filePath, cancellationToken);
        }

        #region Private implementation

        private Stock CreateStock()
        {
            // This value 1 ends up as UnitOfMeasurementForUnitPriceCoefficient on every item.
            var toll = 1;

            // VAT calculation related
            var calculationBase = StockItemRetailPriceCalculationType.AverageWithMargin;
            // Passed unchanged as the Rounding of each item's single retail price level.
            var digitRounding = (-2);

            // Stock-level defaults are fixed: averaged pricing, the higher VAT rate, and zero
            // import surcharge and toll.
            var stock = new Stock()
            {
                Name = krosStockName,
                Code = krosStockCode,
                PricingScheme = StockPricingScheme.Averaged,
                VATRate = VATRate.Higher,
                ImportSurchage = 0m,
                Toll = 0m
            };

            // all plus (articles)
            var items = stock.Items;
            foreach (var plu in plus)
            {
                var pluVatCategory = plu.VatCategory;
                // SingleOrDefault throws if two VAT entries share the category. With no match the
                // rate falls back to 0, so the whole gross price is treated as net.
                var vat = vats.SingleOrDefault(i => i.Category == pluVatCategory);
                var vatRate = vat?.Rate ?? 0;

                var retailPriceWithVAT = plu.RetailPrice;
                var vatAmount = VATHelper.GetVATFromAmount(retailPriceWithVAT, vatRate);
                // The net price is the gross price minus the VAT derived from it. For example, a
                // gross 12.00 with a derived VAT of 2.00 gives 10.00.
                var retailPrice = (retailPriceWithVAT - vatAmount).Amount;
                var retailPriceWithVATAmount = retailPriceWithVAT.Amount;
                var type = PluTypeConverter.Convert(plu.Type);
                var measurementUnit = plu.Unit;
                // The Kros VAT rate comes from the converter's mapping of the category, not from
                // the numeric rate found above.
                var vatRateKros = vatCategoryConverter.Convert(pluVatCategory);
                var inactive = plu.IsActive ? 0 : 1;
                // The description is preferred as the item name whenever it is neither null nor
                // empty.
                var itemName = plu.Description.IsNotNullNorEmpty() ? plu.Description : plu.Name;
                var currencyLabel = plu.RetailPrice.CurrencyLabel;

                var item = new StockItem()
                {
                    Name = itemName,
                    Code = plu.Codes?.FirstOrDefault(),
                    MeasurementUnit = measurementUnit,
                    Min = 0,
                    Max = 0,
                    VATRate = vatRateKros,
                    UnitOfMeasurementMass = 0,
                    WarrantyLength = 0,
                    WarrantyPeriod = WarrantyPeriod.Day,
                    ImportSurchage = 0,
                    Toll = 0,
                    StandardQuantity = 0,
                    LinkedCardId = 0,
                    Type = type,
                    CommodityGroup = 0,

                    DefaultRetailPrice = retailPrice,
                    DefaultRetailPriceWithVAT = retailPriceWithVATAmount,

                    ISTCoefficientKG = 0,
                    ISTAdditionalUnitOfMeasurementCoefficient = 0,
                    Inactive = inactive,

                    UnitOfMeasurementForUnitPriceCoefficient = toll,
                    RecyclationFundCoefficient = 0,
                    EvidenceCode = "SK", // sklad
                    SequenceCode = "SK", // sklad
                    UnitOfMeasurementVolume = 0,
                    SendToEshop = 0,

                    FreeItem = plu.ArticleCategoryLabel,

                    RetailPrices =
                    {
                        new StockItemRetailPriceInfo()
                        {
                            // A single price level with code "1" and zero margin, holding both the
                            // net and gross price and marked as priced with VAT.
                            SerialNumber = 0,
                            Code = "1", // level 1
                            Title = "Fixná PC",
                            Margin = 0,
                            Rounding = digitRounding,
                            CalculationType = calculationBase,
                            RetailPrice = retailPrice,
                            Currency = currencyLabel,
                            VariableMarginID = 0,
                            VariableExchangeRateID = 0, 
                            ExchangeRate = 0,
                            RetailPriceWithVAT = retailPriceWithVATAmount,
                            RetailPriceType = StockItemRetailPriceType.WithVAT,
                        }
                    },
                };

                items.Add(item);
            }

            return stock;
        }

        private StockTransfer CreateInitialQuantitiesStockTransfer()
        {
            // Dated with local time and given a fixed document number, so repeated exports produce
            // transfers that differ only in date.
            var transfer = new StockTransfer()
            {
                Type = StockTransferType.Income,
                SubType = StockTransferSubType.OtherIncome,

                DateOfIssue = DateTime.Now,
                StoreName = this.krosStockName,

                DocumentNumber = "Počiatočné skl. mno.",
            };

            var transferItems = transfer.Items;
            foreach (var plu in this.plus)
            {
                // A null quantity counts as 0. PLUs with zero or negative stock are skipped, so
                // the transfer can end up with no items.
                var stockQuantity = plu.StockQuantity?.Amount ?? 0;
                if (stockQuantity <= 0)
                    continue;
                
                var transferItem = new StockTransferItem()
                {
                    StockItemName = plu.Name,
                    Quantity = stockQuantity,
                    UnitPriceWithVAT = plu.RetailPrice.Amount,
                    CardNumber = plu.Codes?.FirstOrDefault(),
                };

                transferItems.Add(transferItem);
            }

            return transfer;
        }

        #endregion
    }
}
