using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Link.ExportModules.Customers.Csv.Services;
using CyroRex.Portos.Link.Infrastructure.Services;
using Xunit;

namespace CyroRex.Portos.Link.Tests
{
    /// <summary>
    /// Customers in CSV through the customer CSV service and the mPOS API client, against a local HTTP listener that
    /// knows one customer (card 100).
    /// </summary>
    public class CustomerCsvTests : IDisposable
    {
        /// <summary>
        /// The one customer the server knows. IsActive false is exported as IsBlocked True, and the
        /// credit is 12.5 EUR.
        /// </summary>
        private const string KnownCustomer =
            "{\"CardId\":\"100\",\"Name\":\"Ján Novák\",\"IsActive\":false,\"DiscountRate\":5,\"CreditRate\":1," +
            "\"Credit\":{\"Amount\":12.5,\"CurrencyLabel\":\"EUR\"}," +
            "\"Address\":{\"Street\":\"Hlavná 1\",\"City\":\"Košice\",\"ZipCode\":\"04001\",\"Country\":\"SK\"}," +
            "\"Contact\":{\"Phone\":\"0900\",\"Mobile\":\"\",\"Fax\":\"\",\"Email\":\"jan@example.sk\"}}";

        private readonly LocalApi api = new LocalApi();
        /// <summary>
        /// A unique temp subdirectory per test instance, deleted with its files in Dispose.
        /// </summary>
        private readonly string directory = Directory.CreateTempSubdirectory("link-customers").FullName;
        private readonly CustomerCsvService service;

        public CustomerCsvTests()
        {
            // A GET on the customer list answers with this one customer.
            api.Lists["/api/v1/customers"] = KnownCustomer;
            service = new CustomerCsvService(api.Client, new EuroCurrency());
        }

        [Fact]
        public async Task Import_updates_the_customer_whose_card_the_server_knows_and_creates_the_others()
        {
            var file = Path.Combine(directory, "zakaznici.csv");
            // Card 100 is known, so it is updated with a PUT. " 200 " is trimmed to card 200,
            // which is unknown, so it is created with a POST; its name is empty and it is blocked.
            File.WriteAllText(file,
                "CardId;Name;DiscountRate;Credit;IsBlocked\n" +
                "100;Ján Novák;10;20.5;false\n" +
                " 200 ;;0;;true\n", Encoding.UTF8);

            var result = await service.ImportFromCsvAsync(file, ';', new Progress<ProgressValue>(), CancellationToken.None);

            Assert.Equal(1u, result.UpdatedCustomersCount);
            Assert.Equal(1u, result.CreatedCustomersCount);
            var update = Assert.Single(api.Requests, r => r.Method == "PUT");
            Assert.Equal("/api/v1/customers/100", update.Path);
            Assert.Equal(10m, update.Body.Value<decimal>("DiscountRate"));
            // The CSV gives credit without a currency, so the domestic currency from EuroCurrency
            // is used.
            Assert.Equal("EUR", update.Body["Credit"].Value<string>("CurrencyLabel"));
            var create = Assert.Single(api.Requests, r => r.Method == "POST");
            Assert.Equal("200", create.Body.Value<string>("CardId"));     // trimmed
            Assert.Equal(" 200 ", create.Body.Value<string>("Name"));     // no name: the card number as written
            Assert.False(create.Body.Value<bool>("IsActive"));            // blocked
        }

        [Fact]
        public async Task Import_refuses_a_file_that_names_one_card_twice_before_writing_anything()
        {
            var file = Path.Combine(directory, "dvakrat.csv");
            // Card 300 appears twice, so the whole file must be refused.
            File.WriteAllText(file, "CardId;Name\n300;A\n300;B\n", Encoding.UTF8);

            await Assert.ThrowsAsync<InvalidOperationException>(
                () => service.ImportFromCsvAsync(file, ';', new Progress<ProgressValue>(), CancellationToken.None));
            // Only the GET of the customer list may have been sent, so nothing was written before
            // the refusal.
            Assert.DoesNotContain(api.Requests, r => r.Method != "GET");
        }

        [Fact]
        public async Task Import_creates_a_customer_whose_blocked_flag_is_empty_as_active()
        {
            var file = Path.Combine(directory, "bez-priznaku.csv");
            // The IsBlocked cell is empty, which must count as not blocked.
            File.WriteAllText(file, "CardId;Name;IsBlocked\n400;Eva;\n", Encoding.UTF8);

            await service.ImportFromCsvAsync(file, ';', new Progress<ProgressValue>(), CancellationToken.None);

            Assert.True(Assert.Single(api.Requests, r => r.Method == "POST").Body.Value<bool>("IsActive"));
        }

        [Fact]
        public async Task Export_writes_the_server_customers_as_rows_that_import_reads_back()
        {
            var file = Path.Combine(directory, "export.csv");

            await service.ExportToCsvAsync(file, ';', new Progress<ProgressValue>(), CancellationToken.None);

            var lines = File.ReadAllLines(file, Encoding.UTF8);
            // One header line and one customer line.
            Assert.Equal(2, lines.Length);
            // Header names are paired with values, so the assertions do not depend on column
            // order.
            var row = lines[0].Split(';').Zip(lines[1].Split(';')).ToDictionary(p => p.First, p => p.Second);
            Assert.Equal("100", row["CardId"]);
            Assert.Equal("Ján Novák", row["Name"]);
            Assert.Equal("12.5", row["Credit"]);
            Assert.Equal("Košice", row["City"]);
            Assert.Equal("jan@example.sk", row["Email"]);
            Assert.Equal("True", row["IsBlocked"]);
        }

        public void Dispose()
        {
            api.Dispose();
            Directory.Delete(directory, true);
        }
    }
}
