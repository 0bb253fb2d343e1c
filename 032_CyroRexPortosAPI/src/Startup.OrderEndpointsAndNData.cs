/*
 * Builds the order endpoint manager from services in the dependency injection container and
 * registers its device initializers, and separately fills the NData query layer with named filter
 * operations and filter mappings. CreateOrderEndpointManager resolves three services, constructs
 * the manager by hand and registers initializers on it before returning it. ConfigureNData
 * registers operations first, then mappings. The two methods share no state.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.DeviceInitializers;
using CyroRex.mPOS.Orders;
using CyroRex.NData.Edm.Mapping;
using CyroRex.NData.Operations.Factories;


namespace CyroRex.Portos.API
{
    public partial class Startup
    {
        #region Private Methods

        /// <summary>
        /// GetRequiredService throws InvalidOperationException when a service is not registered, so
        /// all three interfaces must already be in the container when this factory runs. The
        /// manager is created here rather than by the container, so each call returns a new
        /// instance that carries its own set of initializers.
        /// </summary>
        private OrderEndpointManager CreateOrderEndpointManager(IServiceProvider serviceProvider)
        {
            var orderEndpointDeviceInitializerManager = serviceProvider.GetRequiredService<IOrderEndpointDeviceInitializerManager>();
            var orderEndpointDeviceManager = serviceProvider.GetRequiredService<IOrderEndpointDeviceManager>();
            var orderEndpointRepository = serviceProvider.GetRequiredService<IOrderEndpointRepository>();
            var orderEndpointManager = new OrderEndpointManager(orderEndpointDeviceInitializerManager, orderEndpointDeviceManager, orderEndpointRepository);

            // Registers five initializers on this new manager's Initializers collection before it
            // is returned, so callers receive it already populated.
            orderEndpointManager.Initializers.Register(new GenericOrderEndpointDeviceInitializer());
            orderEndpointManager.Initializers.Register(new SRP350OrderEndpointDeviceInitializer());
            orderEndpointManager.Initializers.Register(new TM220OrderEndpointDeviceInitializer());
            orderEndpointManager.Initializers.Register(new TM88OrderEndpointDeviceInitializer());
            orderEndpointManager.Initializers.Register(new TextFileOrderEndpointDeviceInitializer());

            return orderEndpointManager;
        }

        /// <summary>
        /// Takes two independent targets. Operations are added to filterOperationFactory, and
        /// filterBuilder is handed on unchanged to RegisterNDataFilters.
        /// </summary>
        private void ConfigureNData(CompositeQueryModelFilterOperationFactory filterOperationFactory, NDataQueryFilterMappingBuilderFactory filterBuilder)
        {
            RegisterNDataOperations(filterOperationFactory);
            RegisterNDataFilters(filterBuilder);
        }

        private void RegisterNDataOperations(CompositeQueryModelFilterOperationFactory filterOperationFactory)
        {
            // Each entry pairs a string key with the operation type that the inner factory creates
            // for it. The key is the entity name and the operation name joined by a dot. For
            // example, "Ticket.IsClosed" maps to TicketIsClosedFilterOperation. Fifteen keys are
            // added, and every key carries a different name.
            filterOperationFactory.Add(new QueryModelFilterOperationFactory<CompanySearchFilterOperation>("Company.Search"));
            filterOperationFactory.Add(new QueryModelFilterOperationFactory<CustomerIsExpiredFilterOperation>("Customer.IsExpired"));
            filterOperationFactory.Add(new QueryModelFilterOperationFactory<CustomerSearchFilterOperation>("Customer.Search"));
            filterOperationFactory.Add(new QueryModelFilterOperationFactory<DailySalesReportIsClosedFilterOperation>("DailySalesReport.IsClosed"));
            filterOperationFactory.Add(new QueryModelFilterOperationFactory<PluSearchFilterOperation>("Plu.Search"));
            filterOperationFactory.Add(new QueryModelFilterOperationFactory<PluIsStockQuantitySufficientFilterOperation>("Plu.IsStockQuantitySufficient"));
            filterOperationFactory.Add(new QueryModelFilterOperationFactory<StockTransferSearchFilterOperation>("StockTransfer.Search"));
            filterOperationFactory.Add(new QueryModelFilterOperationFactory<StockTransferItemSourceOrDestinationPluStockNameFilterOperation>("StockTransfer.ItemSourceOrDestinationPluStockName"));
            filterOperationFactory.Add(new QueryModelFilterOperationFactory<StockTransferItemSourceOrDestinationPluCodeFilterOperation>("StockTransfer.ItemSourceOrDestinationPluCode"));
            // The five Ticket keys follow the same pattern. Each one adds one more operation under
            // the Ticket prefix.
            filterOperationFactory.Add(new QueryModelFilterOperationFactory<TicketDeviceNameFilterOperation>("Ticket.DeviceName"));
            filterOperationFactory.Add(new QueryModelFilterOperationFactory<TicketIsClosedFilterOperation>("Ticket.IsClosed"));
            filterOperationFactory.Add(new QueryModelFilterOperationFactory<TicketHasCustomerFilterOperation>("Ticket.HasCustomer"));
            filterOperationFactory.Add(new QueryModelFilterOperationFactory<TicketHasNegativeItemFilterOperation>("Ticket.HasNegativeItem"));
            filterOperationFactory.Add(new QueryModelFilterOperationFactory<TicketHasReturnedItemFilterOperation>("Ticket.HasReturnedItem"));
            filterOperationFactory.Add(new QueryModelFilterOperationFactory<TicketHasDiscountFilterOperation>("Ticket.HasDiscount"));
        }
        #endregion
    }
}
