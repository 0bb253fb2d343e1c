/*
 * Computes analytical group totals for the current daily sales reports of all active fiscals. It
 * seeds amounts from the configured groups in the domestic currency and fetches the tickets of
 * those reports. It then adds each ticket item's net price, computed with the ticket's discount
 * rate, to the groups that list the item's article category. The result carries the reports used
 * and the local time of computation.
 */
namespace CyroRex.Portos.Link.ExportModules.AnalyticalStats.Services
{
    using System.Threading.Tasks;
    using CyroRex.Portos.Link.ExportModules.AnalyticalStats.Models;
    using CyroRex.Portos.Link.Infrastructure.Services.API;

    internal class AnalyticalStatsProvider : IAnalyticalStatsProvider
    {
        private readonly IAnalyticalStatsModuleSettings settings;

        private readonly ICurrencyService currencies;
        private readonly IDailySalesReportService dailySalesReports;
        private readonly ITicketService tickets;

        public AnalyticalStatsProvider(
            IAnalyticalStatsModuleSettings settings,
            ICurrencyService currencies,
            IDailySalesReportService dailySalesReports,
            ITicketService tickets)
        {
            this.settings = settings;
            this.currencies = currencies;
            this.dailySalesReports = dailySalesReports;
            this.tickets = tickets;
        }

        public async Task<AnalyticalGroupStats> GetAnalyticalStats(System.Threading.CancellationToken cancellationToken)
        {
            var analyticalGroups = this.settings.AnalyticalGroups;

            // The domestic currency label must be non-empty, because AnalyticalGroupAmounts
            // rejects an empty one.
            var domesticCurrencyLabel = await this.currencies.GetDomesticCurrencyLabel(cancellationToken);
            var amounts = new AnalyticalGroupAmounts(analyticalGroups, domesticCurrencyLabel);

            var currentDsrs = await this.dailySalesReports.GetCurrentForActiveFiscals(cancellationToken);
            var currentDsrTickets = await this.tickets.GetAllByDailySalesReports(currentDsrs, cancellationToken);

            foreach (var ticket in currentDsrTickets)
            {
                var ticketItems = ticket.Items;
                var ticketDiscountRate = ticket.DiscountRate;

                foreach (var ticketItem in ticketItems)
                {
                    var plu = ticketItem.Plu;

                    // Items without a category are pooled under a fixed placeholder label. That
                    // label becomes its own ad hoc group unless a configured group lists it.
                    var categoryLabel = string.IsNullOrEmpty(plu.ArticleCategoryLabel)
                          ? "(Nezaradené)"
                          : plu.ArticleCategoryLabel;

                    // The ticket-level discount rate is passed in for each item's net total.
                    var amount = ticketItem.GetTotalPriceNetto(ticketDiscountRate);

                    amounts.AddAmount(categoryLabel, amount);
                }
            }

            return new AnalyticalGroupStats(amounts, currentDsrs, System.DateTime.Now);
        }
    }
}
