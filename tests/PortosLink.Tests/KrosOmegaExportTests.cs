using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Converters;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Models;
using Xunit;

namespace CyroRex.Portos.Link.Tests
{
    public class KrosOmegaExportTests : IDisposable
    {
        private readonly string directory = Path.Combine(Path.GetTempPath(), "portoslink-kros-" + Guid.NewGuid().ToString("N"));

        public KrosOmegaExportTests()
        {
            // As the App does at start: the KROS Omega files are written in windows-1250.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            Directory.CreateDirectory(directory);
        }

        public void Dispose() => Directory.Delete(directory, true);

        private static PlusExportContext CreateContext()
        {
            var plus = new[]
            {
                Plu("Pivo 10", 12, 1.20m, stock: 24m, vatCategory: 1),
                Plu("Rozok", 13, 0.12m, stock: 0m, vatCategory: 2),
            };
            var vats = new[] { new Vat { Category = 1, Rate = 20 }, new Vat { Category = 2, Rate = 10 } };

            return new PlusExportContext("SKLAD1", "S1", plus, vats, new VATCategoryConverter(1, 2, 3));
        }

        [Fact]
        public async Task Tovary_txt_lists_the_stock_and_every_product_with_its_net_and_gross_retail_price()
        {
            var filePath = Path.Combine(directory, "tovary.txt");

            await CreateContext().CreatePlusExportFile(filePath, CancellationToken.None);

            var content = File.ReadAllText(filePath, System.Text.Encoding.GetEncoding(1250));
            Assert.Contains("SKLAD1", content);
            Assert.Contains("Pivo 10", content);
            Assert.Contains("Rozok", content);
            Assert.Contains("1,20", content.Replace('.', ','));   // 1.20 with VAT
            Assert.Contains("1,00", content.Replace('.', ','));   // 1.20 less 20 % VAT
        }

        [Fact]
        public async Task Opening_quantities_file_holds_only_products_with_positive_stock()
        {
            var filePath = Path.Combine(directory, "pociatocne.txt");

            await CreateContext().CreateInitialPluStockQuantitiesExportFile(filePath, CancellationToken.None);

            var content = File.ReadAllText(filePath, System.Text.Encoding.GetEncoding(1250));
            Assert.Contains("Pivo 10", content);
            Assert.Contains("24", content);
            Assert.DoesNotContain("Rozok", content);
        }

        [Fact]
        public void A_plu_created_from_a_stock_card_is_not_updated_again_by_that_card()
        {
            var card = new KrosOmegaClient.Models.StockItem
            {
                Id = 7, Name = "Syr", Code = "007", MeasurementUnit = "  kg",
                Type = KrosOmegaClient.Models.StockItemType.Product, VATRate = KrosOmegaClient.Models.VATRate.Higher, Inactive = 0,
            };
            var converter = new VATCategoryConverter(1, 2, 3);
            var created = new PluDelta(card, null, "EUR", "S1", converter).LocalPlu;

            var delta = new PluDelta(card, created, "EUR", "S1", converter);

            Assert.Equal(PluDelta.PluDeltaState.None, delta.State);
            Assert.Equal("kg", delta.LocalPlu.Unit);
        }

        private static Plu Plu(string name, int code, decimal price, decimal stock, byte vatCategory)
        {
            return new Plu
            {
                Name = name,
                Code = code,
                Codes = new PluCodes { code.ToString() },
                StockName = "Sklad",
                Unit = "ks",
                Type = PluType.StockItem,
                IsActive = true,
                VatCategory = vatCategory,
                RetailPrice = new Money(price, "EUR"),
                StockQuantity = new Quantity(stock, "ks"),
            };
        }
    }
}
