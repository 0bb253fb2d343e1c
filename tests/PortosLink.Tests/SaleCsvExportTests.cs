using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.Sale.Extensions;
using CyroRex.Portos.Link.ExportModules.Sale.Services;
using CyroRex.Portos.Link.ExportModules.Sale.Services.CSV.Models;
using Xunit;

namespace CyroRex.Portos.Link.Tests
{
    public class SaleCsvExportTests
    {
        [Fact]
        public void Plu_sales_rows_merge_the_same_product_over_tickets_and_keep_other_products_apart()
        {
            // Only product 12 is known to the server, so coffee with code 5 gets no codes.
            var plus = new[]
            {
                new Plu { Code = 12, StockName = "Bar", Codes = new PluCodes { "858001", "858002" } },
            };
            var first = new Ticket("EUR", "Pokladňa 1", null) { DiscountRate = 10 };
            first.Items.Add(Item("Pivo", 12, "Bar", 2.00m, 3));
            var second = new Ticket("EUR", "Pokladňa 1", null);
            second.Items.Add(Item("Pivo", 12, "Bar", 2.00m, 1));
            second.Items.Add(Item("Káva", 5, "Bar", 1.50m, 2));

            var sales = new PluSalesCollection(plus);
            sales.Add(first);
            sales.Add(second);

            // Beer has the same code and stock on both tickets and merges into one row. Coffee
            // stays a row of its own, so there are two rows.
            Assert.Equal(2, sales.Count());
            var beer = Assert.Single(sales, i => i.Code == 12);
            Assert.Equal(4m, beer.Quantity);
            Assert.Equal(7.40m, beer.TotalPriceNettoWithVat);   // 6.00 less 10 % and 2.00
            // Several codes of one product are joined with " | ".
            Assert.Equal("858001 | 858002", beer.Codes);
            var coffee = Assert.Single(sales, i => i.Code == 5);
            Assert.Null(coffee.Codes);                            // no such product on the server
            Assert.Equal(3.00m, coffee.TotalPriceNettoWithVat);
        }

        [Fact]
        public async Task Overlapping_report_ranges_of_one_fiscal_printer_export_each_ticket_once()
        {
            using var api = new LocalApi();
            api.Lists["/api/v1/tickets"] = "{\"Id\":\"t1\",\"CurrencyLabel\":\"EUR\"},{\"Id\":\"t2\",\"CurrencyLabel\":\"EUR\"}";
            // The ranges 1–5 and 4–9 of FT1 overlap at 4 and 5. The listener answers every ticket
            // query with t1 and t2, so each id must appear only once.
            var filter = new SaleExportFilter(new[] { new SaleExportFilterItem(1, 5, "FT1"), new SaleExportFilterItem(4, 9, "FT1") });

            var tickets = await filter.GetAllTickets(api.Client.Tickets, CancellationToken.None);

            Assert.Equal(new[] { "t1", "t2" }, tickets.Select(i => i.Id));
        }

        /// <summary>
        /// VAT category 1 at 20 %, and discounts are allowed, so a ticket's discount rate applies
        /// to the item.
        /// </summary>
        private static TicketItem Item(string name, int code, string stockName, decimal unitPrice, decimal quantity)
        {
            var plu = new TicketItemPlu(new TicketItemPluData
            {
                Name = name,
                Code = code,
                StockName = stockName,
                IsDiscountAllowed = true,
                VatInfo = new VatInfo(1, 20),
            });
            return new TicketItem(plu)
            {
                UnitPriceBrutto = new Money(unitPrice, "EUR"),
                Quantity = new Quantity(quantity, "ks"),
            };
        }
    }
}
