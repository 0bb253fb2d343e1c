/*
 * Builds a fiscal device factory and registers it with the fiscal device provider, resolving its
 * dependencies from the service provider. The core currency, daily-report, VAT and ticket
 * repositories come from dependency injection and are wrapped in module-specific adapters. The
 * store for the current daily sales report is instead opened directly on the configured database
 * connection string.
 */
using Microsoft.Extensions.DependencyInjection;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Factories;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Providers;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Repositories;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Fiscals;
using CyroRex.Portos.API.Infrastructure.Configuration;
using System;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia
{
	using ICurrencyRepository = CyroRex.mPOS.Core.Interfaces.Repositories.ICurrencyRepository;
	using IDailySalesReportRepository = CyroRex.mPOS.Core.Interfaces.Repositories.IDailySalesReportRepository;
	using ITicketRepository = CyroRex.mPOS.Core.Interfaces.Repositories.ITicketRepository;
    public static class GarleLiaFiscalManagerExtensions
    {
        public static void RegisterGarleLiaFiscal(this FiscalDeviceProvider fiscalManager, IServiceProvider provider)
        {
            // GetRequiredService throws if a service is not registered, so a missing dependency
            // makes registration fail here rather than later.
            var loggerFactory = provider.GetRequiredService<Microsoft.Extensions.Logging.ILoggerFactory>();

            var apiSettings = provider.GetRequiredService<Microsoft.Extensions.Options.IOptions<ApiSettings>>();
            var connectionString = apiSettings.Value.Database.ConnectionString;

            var currencyRepository = new CurrencyRepository(provider.GetRequiredService<ICurrencyRepository>());

            // The running daily report is kept in its own named store, separate from the completed
            // reports built on the next line.
            var dailySalesReportRepository = new CurrentDailySalesReportRepository(connectionString, "garleliaDailySalesReports");
            var dailySalesCompleteReportRepository = new DailySalesReportRepository(provider.GetRequiredService<IDailySalesReportRepository>());

            var vatRateRepository = new VatRateRepository(provider.GetRequiredService<IVatRepository>());

            var ticketRepository = new TicketRepository(provider.GetRequiredService<ITicketRepository>());

            var systemCurrentDateProvider = new SystemCurrentDateProvider();

            IFiscalDeviceFactory garleliaDeviceFactory = new PortosGarleliaDeviceFactory(loggerFactory, currencyRepository, dailySalesReportRepository, dailySalesCompleteReportRepository, ticketRepository, vatRateRepository, systemCurrentDateProvider);

            // The factory is created once, so every device it produces shares these repository
            // instances.
            fiscalManager.Factories.RegisterFactory(garleliaDeviceFactory);
        }
    }
}
