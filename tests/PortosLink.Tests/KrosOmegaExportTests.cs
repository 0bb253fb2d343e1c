using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.KrosOmegaClient.Repositories;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Converters;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Models;
using Microsoft.Data.Sqlite;
using Xunit;

namespace CyroRex.Portos.Link.Tests
{
    public class KrosOmegaExportTests : IDisposable
    {
        /// <summary>
        /// A unique directory per test instance, deleted with its contents in Dispose.
        /// </summary>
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
            // Rozok has zero stock, which the opening-quantities test relies on to exclude it.
            var plus = new[]
            {
                Plu("Pivo 10", 12, 1.20m, stock: 24m, vatCategory: 1),
                Plu("Rozok", 13, 0.12m, stock: 0m, vatCategory: 2),
            };
            // Category 1 is 20 % and category 2 is 10 %, the rates the net prices are derived
            // from.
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
            // Replacing '.' with ',' makes the check independent of the decimal separator. 1.20 /
            // 1.20 = 1.00 net.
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
            // The unit has leading spaces, and the PLU must hold it trimmed as "kg".
            var card = new KrosOmegaClient.Models.StockItem
            {
                Id = 7, Name = "Syr", Code = "007", MeasurementUnit = "  kg",
                Type = KrosOmegaClient.Models.StockItemType.Product, VATRate = KrosOmegaClient.Models.VATRate.Higher, Inactive = 0,
            };
            var converter = new VATCategoryConverter(1, 2, 3);
            // With no existing PLU, the delta creates one. Its LocalPlu is then fed back as the
            // existing PLU.
            var created = new PluDelta(card, null, "EUR", "S1", converter).LocalPlu;

            // The card compared with the PLU it produced must find no difference, so the state is
            // None.
            var delta = new PluDelta(card, created, "EUR", "S1", converter);

            Assert.Equal(PluDelta.PluDeltaState.None, delta.State);
            Assert.Equal("kg", delta.LocalPlu.Unit);
        }

        [Fact]
        public async Task One_product_sold_on_two_tickets_of_a_report_is_one_line_of_the_sale_note_with_its_vat()
        {
            // A SQLite file in the test directory serves as the database of
            // StockTransfersRepository.
            var database = $"Data Source={Path.Combine(directory, "kros.db")}";
            using (var connection = new SqliteConnection(database))
            {
                connection.Open();
                // The table's columns come from the mapped model type by reflection, named by
                // ColumnAttribute.Name or else by the property name, so the schema matches what
                // the repository maps.
                var columns = typeof(StockTransfersRepository).Assembly.GetType("CyroRex.KrosOmegaClient.Models.T200_Sklad")
                    .GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    .Where(p => p.IsDefined(typeof(ColumnAttribute))).Select(p => $"[{p.GetCustomAttribute<ColumnAttribute>().Name ?? p.Name}]");
                using var command = connection.CreateCommand();
                command.CommandText = $"CREATE TABLE T200_Sklad ({string.Join(", ", columns)})";
                command.ExecuteNonQuery();
            }
            var sales = new Sales { Report = new DailySalesReport { FiscalName = "F1", Number = 7, FiscalMemorySerialNumber = "12345678", CurrencyLabel = "EUR", FiscalInfo = new DailySalesReportFiscalInfo() } };
            // Two tickets each sell one Pivo 10 at 1.20, and the sale note must merge them into
            // one line of quantity 2.
            for (var i = 0; i < 2; i++)
            {
                var ticket = new Ticket("EUR", "F1", null);
                ticket.Items.Add(new TicketItem(new TicketItemPlu(new TicketItemPluData { Code = 12, Name = "Pivo 10", StockName = "Sklad", VatInfo = new VatInfo(1, 20) }))
                {
                    UnitPriceBrutto = new Money(1.20m, "EUR"),
                    Quantity = new Quantity(1m, "ks"),
                });
                sales.Tickets.Add(ticket);
            }
            // One object serves as both report and ticket service. The PLU's stock "Sklad" and
            // fiscal "F1" match the ticket items and the report.
            var context = new SaleExportContext(null, new StockTransfersRepository(database), sales, sales, new[] { Plu("Pivo 10", 12, 1.20m, 24m, 1) },
                new[] { new Fiscal { Name = "F1", DKP = "1234567" } }, "SKLAD1", "Sklad", Path.Combine(directory, "predaj.txt"));

            var status = await context.ExportMissingSalesReports(CancellationToken.None);

            var line = Assert.Single(Assert.Single(status.StockTransfersToExport).Items);
            // 1 + 1 = 2 pieces at 1.20 with VAT, at the 20 % rate from VatInfo(1, 20).
            Assert.Equal((2m, 1.20m, 20), (line.Quantity, line.UnitPriceWithVAT, line.VATRate));
        }

        /// <summary>
        /// Only GetAll with a date and fiscal name, and GetAllByDailySalesReport, are answered. Any
        /// other call throws.
        /// </summary>
        private sealed class Sales : IDailySalesReportService, ITicketService
        {
            public DailySalesReport Report;
            public readonly List<Ticket> Tickets = new List<Ticket>();
            public Task<DailySalesReport[]> GetAll(DateTime? dsrsFrom, string fiscalName, CancellationToken cancellationToken) => Task.FromResult(new[] { Report });
            public Task<Ticket[]> GetAllByDailySalesReport(DailySalesReport dsr, CancellationToken cancellationToken) => Task.FromResult(Tickets.ToArray());
            public Task<DailySalesReport[]> GetCurrentForActiveFiscals(CancellationToken cancellationToken) => throw new NotSupportedException();
            public Task<DailySalesReport[]> GetAll(CancellationToken cancellationToken) => throw new NotSupportedException();
            public Task<Ticket> Get(string id, CancellationToken cancellationToken) => throw new NotSupportedException();
            public Task<Ticket[]> GetAllByDailySalesReports(DailySalesReport[] dsrs, CancellationToken cancellationToken) => throw new NotSupportedException();
            public Task<Ticket[]> GetAll(TicketQuery query, CancellationToken cancellationToken) => throw new NotSupportedException();
            public Task<IReadOnlyList<Ticket>> GetAllAsync(TicketQueryFilter filter, int pageSize, IProgress<LoadProgressContext> progress, CancellationToken cancellationToken) => throw new NotSupportedException();
        }

        /// <summary>
        /// Codes holds the numeric code as a string, e.g. "12".
        /// </summary>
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
