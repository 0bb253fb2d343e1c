/*
 * Runs CsvImportService against a LocalApi whose list endpoints return preset JSON, then checks
 * the requests it recorded. Import updates matched products and keeps the fields the file omits.
 * It creates missing products along with the categories, stocks and printers they name, and books
 * stock income. It rejects an unknown VAT rate before any write. Export writes rows in the same
 * columns import reads. xUnit builds a new instance for each test, so every test gets its own
 * temporary directory and listener, both removed in Dispose, and may replace a preset list before
 * calling the service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.Plus.Csv.Configuration;
using CyroRex.Portos.Link.ExportModules.Plus.Csv.Services;
using CyroRex.Portos.Link.Infrastructure;
using CyroRex.Portos.Link.Infrastructure.Services;
using Xunit;

namespace CyroRex.Portos.Link.Tests
{
    /// <summary>
    /// Products in CSV through the PLU CSV service and the mPOS API client, against a local HTTP listener that knows
    /// the VAT rates 20 % (category 1) and 10 % (category 2) and one product, beer 12 in the stock Bar.
    /// </summary>
    public class ProductCsvTests : IDisposable
    {
        /// <summary>
        /// The server's one product as JSON; tests vary it with string Replace, changing its
        /// receipt or its printer list.
        /// </summary>
        private const string Beer =
            "{\"Id\":\"p12\",\"Code\":12,\"StockName\":\"Bar\",\"Name\":\"Pivo\",\"ArticleCategoryLabel\":\"Nápoje\",\"Type\":\"Recipe\"," +
            "\"Unit\":\"ks\",\"VatCategory\":1,\"IsActive\":true,\"IsDiscountAllowed\":true,\"IsSplittable\":true,\"Receipt\":[]," +
            "\"RetailPrice\":{\"Amount\":2.0,\"CurrencyLabel\":\"EUR\"},\"Codes\":[\"858001\"],\"OrderEndpointNames\":[]}";

        private readonly LocalApi api = new LocalApi();
        private readonly string directory = Directory.CreateTempSubdirectory("link-products").FullName;
        private readonly CsvImportService service;

        public ProductCsvTests()
        {
            // Lists maps an API path to the items it returns, and a test can overwrite an entry
            // before the service reads it.
            api.Lists["/api/v1/vats"] = "{\"Category\":1,\"Rate\":20},{\"Category\":2,\"Rate\":10}";
            api.Lists["/api/v1/plus"] = Beer;
            service = new CsvImportService(new SkCulture(), new Defaults(), new EuroCurrency(), api.Client);
        }

        [Fact]
        public async Task Import_updates_the_known_product_and_creates_the_new_one_with_its_category_stock_and_printer()
        {
            // Beer now has a receipt of 0.5 l of PLU 5 that the file never mentions, so the update
            // must carry the receipt over.
            api.Lists["/api/v1/plus"] = Beer.Replace("\"Receipt\":[]", "\"Receipt\":[{\"PluId\":{\"Code\":5,\"StockName\":\"Bar\"},\"Quantity\":{\"Amount\":0.5,\"Unit\":\"l\"}}]");
            var file = Path.Combine(directory, "tovary.csv");
            // The first row matches Beer by stock Bar and code 12. The second row has no code and
            // names a stock, category and printer the server does not list.
            File.WriteAllText(file,
                "SKLAD;CISLO;NAZOV;SKUPINA;TLACIARNE;DPH;CENA\n" +
                "Bar;12;Pivo;Nápoje;;20;2,20\n" +
                "Kuchyňa;;Guláš;Jedlá;Kuchyňa;10;5,90\n", Encoding.UTF8);

            var result = await service.ImportFromCsvAsync(file, ';', null, new Progress<ProgressValue>(), CancellationToken.None);

            Assert.Equal(1u, result.UpdatedPlusCount);
            Assert.Equal(1u, result.CreatedPlusCount);
            var update = Assert.Single(api.Requests, r => r.Method == "PUT" && r.Path.StartsWith("/api/v1/plus"));
            Assert.Equal("/api/v1/plus/p12", update.Path);
            // The value 2,20 read in the sk-SK culture becomes 2.20.
            Assert.Equal(2.20m, update.Body["RetailPrice"].Value<decimal>("Amount"));
            Assert.Equal(5, update.Body["Receipt"][0]["PluId"].Value<int>("Code"));  // the recipe is kept
            var create = Assert.Single(api.Requests, r => r.Method == "POST" && r.Path == "/api/v1/plus");
            Assert.Equal("Guláš", create.Body.Value<string>("Name"));
            Assert.Equal(1, create.Body.Value<int>("Code"));                 // first free code of the new stock
            Assert.Equal(2, create.Body.Value<int>("VatCategory"));          // the category of the 10 % rate
            Assert.Equal("EUR", create.Body["RetailPrice"].Value<string>("CurrencyLabel"));
            // The categories, stocks and printer the file names and the server lacks are created before the products.
            var posts = api.Requests.Where(r => r.Method == "POST").Select(r => r.Path).ToList();
            // Two categories (Nápoje, Jedlá), two stocks (Bar, Kuchyňa) and one printer are
            // posted; only the new product follows, since the known one went by PUT.
            Assert.Equal(new[] { "/api/v1/articlecategories", "/api/v1/articlecategories", "/api/v1/stocks", "/api/v1/stocks", "/api/v1/orderendpoints", "/api/v1/plus" }, posts);
        }

        [Fact]
        public async Task Import_books_a_stock_income_on_a_receipt_signed_by_the_importing_user()
        {
            var file = Path.Combine(directory, "prijem.csv");
            // Only stock, code and income columns, booking 24 units into Bar 12.
            File.WriteAllText(file, "SKLAD;CISLO;PRIJEM\nBar;12;24\n", Encoding.UTF8);

            // The user given here is expected as CreatedBy on the stock transfer.
            await service.ImportFromCsvAsync(file, ';', new UserInfo("Jana Nová", "jana"), new Progress<ProgressValue>(), CancellationToken.None);

            var receipt = Assert.Single(api.Requests, r => r.Method == "POST" && r.Path == "/api/v1/stocktransfers").Body;
            Assert.Equal("jana", receipt["CreatedBy"].Value<string>("UserName"));
            Assert.Equal(24m, receipt["Items"][0]["DestinationPlu"]["Quantity"].Value<decimal>("Amount"));
        }

        [Fact]
        public async Task Import_updates_a_product_the_server_holds_without_a_printer_list()
        {
            // The server sends null instead of an empty printer list, and the file has no printer
            // column, so the update has to accept the null.
            api.Lists["/api/v1/plus"] = Beer.Replace("\"OrderEndpointNames\":[]", "\"OrderEndpointNames\":null");
            var file = Path.Combine(directory, "bez-tlaciarni.csv");
            File.WriteAllText(file, "SKLAD;CISLO;NAZOV;CENA\nBar;12;Pivo;2,20\n", Encoding.UTF8);

            var result = await service.ImportFromCsvAsync(file, ';', null, new Progress<ProgressValue>(), CancellationToken.None);

            Assert.Equal(1u, result.UpdatedPlusCount);
        }

        [Fact]
        public async Task Import_stops_at_a_rate_the_server_does_not_know_before_writing_anything()
        {
            var file = Path.Combine(directory, "zla-dph.csv");
            // A rate of 19 matches neither of the server's rates, 20 and 10.
            File.WriteAllText(file, "SKLAD;CISLO;NAZOV;DPH\nBar;12;Pivo;19\n", Encoding.UTF8);

            var error = await Assert.ThrowsAsync<InvalidOperationException>(
                () => service.ImportFromCsvAsync(file, ';', null, new Progress<ProgressValue>(), CancellationToken.None));
            // With one bad row among one, the message must contain "1 z 1".
            Assert.Contains("1 z 1", error.Message);
            // Only GET requests were sent, so nothing was written before the check failed.
            Assert.DoesNotContain(api.Requests, r => r.Method != "GET");
        }

        [Fact]
        public async Task Export_writes_each_product_with_its_vat_rate_as_rows_that_import_reads()
        {
            var file = Path.Combine(directory, "export.csv");

            await service.ExportToCsvAsync(file, ';', new Progress<ProgressValue>(), CancellationToken.None);

            var lines = File.ReadAllLines(file);
            Assert.Equal(2, lines.Length);
            // Zipping the header with the row builds a column-to-value map, so the checks do not
            // depend on column order.
            var row = lines[0].Split(';').Zip(lines[1].Split(';')).ToDictionary(p => p.First, p => p.Second);
            Assert.Equal("Bar", row["SKLAD"]);
            Assert.Equal("12", row["CISLO"]);
            Assert.Equal("20", row["DPH"]);
            Assert.Equal("2,0", row["CENA"]);                                 // in the settings' culture
            Assert.Equal("858001", row["CIAROVE_KODY"]);
        }

        public void Dispose()
        {
            api.Dispose();
            // The recursive delete also removes the CSV files the tests wrote.
            Directory.Delete(directory, true);
        }

        /// <summary>
        /// Import settings for the service: Bar, VAT category 1, unit ks and recipe type are the
        /// defaults. A row without a code is not matched by name.
        /// </summary>
        private sealed class Defaults : ICsvImportSettings
        {
            public string DefaultStockName => "Bar";
            public bool MatchByNameWhenPluCodeMissing => false;
            public byte DefaultVatCategory => 1;
            public string DefaultArticleCategoryLabel => "Ostatné";
            public string DefaultUnit => "ks";
            public PluType DefaultPluType => PluType.Recipe;
        }

        /// <summary>
        /// Supplies the sk-SK culture, under which decimals are read and written with a comma;
        /// every other member throws NotSupportedException.
        /// </summary>
        private sealed class SkCulture : IAppSettings
        {
            public string Culture => "sk-SK";
            public string ApiUrl => throw new NotSupportedException();
            public string DeviceName => throw new NotSupportedException();
            public string ApplicationUpdateUrl => throw new NotSupportedException();
            public bool TryGetSection(string sectionName, out ISettings settings) => throw new NotSupportedException();
            public bool ContainsSection(string sectionName) => throw new NotSupportedException();
            public ISettings GetOrCreateSection(string sectionName) => throw new NotSupportedException();
            public bool RemoveSection(string sectionName) => throw new NotSupportedException();
            public IReadOnlyDictionary<string, ISettings> GetModules() => throw new NotSupportedException();
        }
    }
}
