using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.Portos.Link.ExportModules.AnalyticalStats;
using CyroRex.Portos.Link.ExportModules.AnalyticalStats.Models;
using CyroRex.Portos.Link.ExportModules.AnalyticalStats.Services;
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using CyroRex.Portos.Link.Modules.Configuration.Providers;
using Xunit;
using SaleStatsExportModuleSettings = CyroRex.Portos.Link.ExportModules.SaleStats.Configuration.SaleStatsExportModuleSettings;

// 083's module settings name the namespace of its design-time view model, which is built on Prism's commands.
namespace CyroRex.Portos.Link.ExportModules.AnalyticalStats.ViewModels.Mocks
{
}

namespace CyroRex.Portos.Link.Tests
{
    public class AnalyticalStatsTests
    {
        [Fact]
        public async Task Sales_of_the_open_reports_are_summed_per_analytical_group_after_discounts()
        {
            // Jedlo has no sale, but it must still be listed, with 0.
            var settings = new Settings(new AnalyticalGroups
            {
                new AnalyticalGroup { Name = "Nápoje", ArticleCategories = new List<string> { "Pivo", "Víno" } },
                new AnalyticalGroup { Name = "Jedlo", ArticleCategories = new List<string> { "Polievky" } },
            });
            var dsr = new DailySalesReport { FiscalName = "Pokladňa 1", Number = 7 };
            // The 10 % ticket discount applies only to items that allow a discount.
            var ticket = new Ticket("EUR", "Pokladňa 1", null) { DiscountRate = 10 };
            ticket.Items.Add(Item("Pivo", 2.00m, 3, discountAllowed: true));   // 6.00 less 10 %
            ticket.Items.Add(Item("Víno", 4.00m, 1, discountAllowed: false));  // discount not allowed
            ticket.Items.Add(Item("Káva", 1.50m, 2, discountAllowed: true));   // in no group
            ticket.Items.Add(Item(null, 1.00m, 1, discountAllowed: true));     // no category

            // The stubs answer only GetCurrentForActiveFiscals and GetAllByDailySalesReports. Any
            // other call throws and fails the test.
            IAnalyticalStatsProvider provider = new AnalyticalStatsProvider(settings, new Currencies(), new Reports(dsr), new Tickets(ticket));
            var stats = await provider.GetAnalyticalStats(CancellationToken.None);

            // The stats keep the reports they were computed from.
            Assert.Equal(new[] { dsr }, stats.DailySalesReports);
            // Pivo 2.00 × 3 = 6.00, less 10 %, gives 5.40. Víno adds 4.00 undiscounted. Total
            // 9.40.
            Assert.Equal(9.40m, Amount(stats, "Nápoje"));
            Assert.Equal(0m, Amount(stats, "Jedlo"));
            // A category in no group gets its own entry: 1.50 × 2 = 3.00, less 10 %, gives 2.70.
            Assert.Equal(2.70m, Amount(stats, "Káva"));
            // An item without a category falls under "(Nezaradené)": 1.00 less 10 % gives 0.90.
            Assert.Equal(0.90m, Amount(stats, "(Nezaradené)"));

            var text = stats.GetTextOutput();
            Assert.Contains("Obrat podľa analytickej skupiny", text);
            Assert.Contains("Pokladňa 1, DU č.7", text);
            // Jedlo sorts before Nápoje, so the index check shows the groups are ordered by name.
            Assert.True(text.IndexOf("Jedlo:") < text.IndexOf("Nápoje:"), "groups are listed by name");
        }

        [Fact]
        public void The_default_settings_give_both_readers_their_groups_with_categories()
        {
            // Both module settings read the same default app settings, and each must find its own
            // groups in them.
            var appSettings = new YamlAppSettingsProvider("config.txt").CreateDefault();

            var analyticalStatsGroups = new AnalyticalStatsModuleSettings(appSettings).AnalyticalGroups;
            var saleStatsGroups = new SaleStatsExportModuleSettings(appSettings).AnalyticalGroups;

            // The comparison is by sequence, so the order of the categories matters too.
            Assert.Equal(new[] { "NEA", "ALK", "PIV" }, Assert.Single(analyticalStatsGroups, g => g.Name == "Čašníci").ArticleCategories);
            Assert.Equal(new[] { "JED", "POL", "MAS" }, Assert.Single(saleStatsGroups, g => g.Name == "Kuchyňa").ArticleCategories);
        }

        private static decimal Amount(AnalyticalGroupStats stats, string groupName)
        {
            var amount = Assert.Single(stats.Amounts, a => a.AnalyticalGroup.Name == groupName);
            Assert.Equal("EUR", amount.Amount.CurrencyLabel);
            return amount.Amount.Amount;
        }

        /// <summary>
        /// Only the category label and the discount flag of the PLU matter to the provider.
        /// Quantities are in "ks".
        /// </summary>
        private static TicketItem Item(string category, decimal unitPrice, decimal quantity, bool discountAllowed)
        {
            return new TicketItem(new TicketItemPlu(new TicketItemPluData { ArticleCategoryLabel = category, IsDiscountAllowed = discountAllowed }))
            {
                UnitPriceBrutto = new Money(unitPrice, "EUR"),
                Quantity = new Quantity(quantity, "ks"),
            };
        }

        private sealed class Settings : IAnalyticalStatsModuleSettings
        {
            public Settings(AnalyticalGroups groups) => AnalyticalGroups = groups;
            public AnalyticalGroups AnalyticalGroups { get; }
            public string Name => "AnalyticalStats";
            public bool IsActive => true;
            public int SortHint => 0;
        }

        private sealed class Currencies : ICurrencyService
        {
            public Task<string> GetDomesticCurrencyLabel(CancellationToken cancellationToken) => Task.FromResult("EUR");
        }

        private sealed class Reports : IDailySalesReportService
        {
            private readonly DailySalesReport[] reports;
            public Reports(params DailySalesReport[] reports) => this.reports = reports;
            public Task<DailySalesReport[]> GetCurrentForActiveFiscals(CancellationToken cancellationToken) => Task.FromResult(reports);
            /// <summary>
            /// Calls the provider is not expected to make throw, so they fail the test.
            /// </summary>
            public Task<DailySalesReport[]> GetAll(CancellationToken cancellationToken) => throw new NotSupportedException();
            public Task<DailySalesReport[]> GetAll(DateTime? dsrsFrom, string fiscalName, CancellationToken cancellationToken) => throw new NotSupportedException();
        }

        private sealed class Tickets : ITicketService
        {
            private readonly Ticket[] tickets;
            public Tickets(params Ticket[] tickets) => this.tickets = tickets;
            public Task<Ticket[]> GetAllByDailySalesReports(DailySalesReport[] dsrs, CancellationToken cancellationToken) => Task.FromResult(tickets);
            public Task<Ticket> Get(string id, CancellationToken cancellationToken) => throw new NotSupportedException();
            public Task<Ticket[]> GetAllByDailySalesReport(DailySalesReport dsr, CancellationToken cancellationToken) => throw new NotSupportedException();
            public Task<Ticket[]> GetAll(TicketQuery query, CancellationToken cancellationToken) => throw new NotSupportedException();
            public Task<IReadOnlyList<Ticket>> GetAllAsync(TicketQueryFilter filter, int pageSize, IProgress<LoadProgressContext> progress, CancellationToken cancellationToken) => throw new NotSupportedException();
        }
    }
}
