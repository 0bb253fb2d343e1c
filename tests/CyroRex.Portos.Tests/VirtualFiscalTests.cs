/*
 * Exercises the virtual fiscal's DailySalesReport. Cash transfers get consecutive record numbers
 * and carry the report number, and their signed amounts add up to the balance. The report closes
 * exactly once, and the grand total on its closing record grows by each added ticket's gross
 * amount.
 */
using CyroRex.Math;
using CyroRex.mPOS.Fiscals.Virtual.Models;
using CyroRex.mPOS.Fiscals.Virtual.Services.CurrentDateProviders;
using Xunit;
using M = CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Tests
{
    public class VirtualFiscalTests
    {
        [Fact]
        public void DailySalesReportNumbersCashTransfersAndClosesOnce()
        {
            var clock = new SystemCurrentDateProvider();
            var report = DailySalesReport.CreateEmpty(7, "VF0001", "EUR", DateTime.Now, new VatRates(20, 10, 0, 0, 0));

            var first = report.CashTransfer(new Money(50m, "EUR"), clock);
            // A negative amount takes money out, so 50 + (-20) gives the balance of 30 checked
            // below.
            var second = report.CashTransfer(new Money(-20m, "EUR"), clock);

            Assert.Equal(new uint[] { 1, 2 }, new[] { first.RecordNumber, second.RecordNumber });
            Assert.Equal(7u, second.DailySalesReportNumber);
            Assert.Equal(30m, report.CashTransfersBalance.Amount);

            // Closing returns a record that still carries the report number 7, and after it the
            // report refuses a second close.
            var closed = report.Close(clock);
            Assert.True(report.IsClosed);
            Assert.Equal(7u, closed.DailySalesReportNumber);
            Assert.Throws<InvalidOperationException>(() => report.Close(clock));
        }

        [Fact]
        public void DailySalesReportGrandTotalGrowsByEachTicket()
        {
            var clock = new SystemCurrentDateProvider();
            var report = DailySalesReport.CreateEmpty(1, "VF0001", "EUR", DateTime.Now, new VatRates(20, 10, 0, 0, 0));
            var ticket = new M.Ticket("EUR", "POS1", null);
            // One item of quantity 2 at 2.50 gross makes 2 × 2.50 = 5, the grand total asserted
            // after closing.
            ticket.Items.Add(new M.TicketItem(new M.TicketItemPlu(new M.TicketItemPluData { Name = "Coffee", VatInfo = new M.VatInfo(1, 20) }))
            {
                UnitPriceBrutto = new Money(2.5m, "EUR"),
                Quantity = new Quantity(2m),
            });

            report.AddTicket(ticket, clock);

            Assert.Equal(5m, report.Close(clock).FiscalInfo.GrandTotal.Amount);
        }
    }
}
