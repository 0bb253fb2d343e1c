/*
 * Wires a virtual fiscal device factory into a fiscal device provider. Four adapters wrap core
 * repositories taken from the service provider. The store for in-progress daily sales reports is
 * instead built directly on MongoDB, using the API database connection string and a fixed
 * collection name. All five are handed to the factory, which is then added to the provider's
 * factory collection.
 */
using System;
using mPOS.API.Modules.Fiscal.Virtual.Repositories;
using mPOS.API.Modules.Fiscal.Virtual.Repositories.MongoDB;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.Portos.API.Infrastructure.Configuration;

namespace CyroRex.mPOS.Fiscals
{
    public static class VirtualFiscalManagerExtensions
    {
        public static void RegisterVirtualFiscal(this FiscalDeviceProvider fiscalManager, IServiceProvider serviceProvider)
        {
            // GetRequiredService throws if the ApiSettings options or any repository below is not
            // registered, so a missing dependency stops registration before any factory is added.
            var apiSettings = serviceProvider.GetRequiredService<IOptions<ApiSettings>>().Value;

            var currentDailySalesReportsConnectionString = apiSettings.Database.ConnectionString;

            var currencies = new CurrencyRepository(serviceProvider.GetRequiredService<ICurrencyRepository>());
            var vatRates = new VatRateRepository(serviceProvider.GetRequiredService<IVatRepository>());
            var tickets = new TicketRepository(serviceProvider.GetRequiredService<ITicketRepository>());
            var dailySalesReports = new DailySalesReportRepository(serviceProvider.GetRequiredService<IDailySalesReportRepository>());
            var currentDailySalesReports = new CurrentDailySalesReportRepository(currentDailySalesReportsConnectionString, "virtualDailySalesReports");

            var factory = new Virtual.VirtualFiscalDeviceFactory(currencies, vatRates,
                                                         tickets,
                                                         dailySalesReports,
                                                         currentDailySalesReports);

            fiscalManager.Factories.RegisterFactory(factory);
        }
    }
}
