using CyroRex.Portos.ApiClient;
using CyroRex.Portos.POS.Modules.Api.Configuration;
using CyroRex.Portos.POS.Modules.Api.Services;
using CyroRex.Portos.POS.Modules.Api.Services.Authentication;
using CyroRex.Portos.POS.Modules.Api.Services.Data;
using CyroRex.Portos.POS.Modules.Api.Services.Interceptors;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models;
using CyroRex.PrismWpfApp.Modules.PortosApi.Models;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Data;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;
using Microsoft.Extensions.Logging;
using Prism.Ioc;

namespace CyroRex.PrismWpfApp.Modules.PortosApi;

internal sealed partial class ApiModule
{
	public void RegisterTypes(IContainerRegistry containerRegistry)
	{
		// One client for the app, made from the saved settings; a changed server address takes effect on restart.
		containerRegistry.RegisterSingleton<PortosClient>(container =>
			PortosClientFactory.Create(container.Resolve<IReadOnlyAppSettings>().GetModuleSettings(), container.Resolve<ILoggerFactory>()));
		// IPortosClient resolves to the same PortosClient instance, so both names share one
		// client.
		containerRegistry.RegisterSingleton<IPortosClient>(container => container.Resolve<PortosClient>());
		// One instance for the app. It holds only a logger, so sharing it across requests keeps no
		// per-request state.
		containerRegistry.RegisterSingleton<FailedRequestsLoggingInteceptor>();

		containerRegistry.RegisterSingleton<ResourceNotificationService>();
		// One ResourceNotificationService sits behind both the client and the subscriber
		// interface, so both reach the same instance and its state.
		containerRegistry.RegisterSingleton<IResourceNotificationClient>(container => container.Resolve<ResourceNotificationService>());
		containerRegistry.RegisterSingleton<IResourceNotificationSubscriber>(container => container.Resolve<ResourceNotificationService>());

		// Shared, so every consumer of IAuthManager sees the same signed-in user and the same
		// user-changed notifications.
		containerRegistry.RegisterSingleton<AuthManager>();
		containerRegistry.RegisterSingleton<IAuthManager>(container => container.Resolve<AuthManager>());

		// Each manager is one instance for the whole app. None is created per view.
		containerRegistry.RegisterSingleton<IArticleCategoryManager, ArticleCategoryManager>();
		containerRegistry.RegisterSingleton<ICompanyManager, CompanyManager>();
		containerRegistry.RegisterSingleton<ICurrencyManager, CurrencyManager>();
		containerRegistry.RegisterSingleton<ICustomerManager, CustomerManager>();
		containerRegistry.RegisterSingleton<IDailySalesReportManager, DailySalesReportManager>();
		containerRegistry.RegisterSingleton<IDeviceManager, DeviceManager>();
		containerRegistry.RegisterSingleton<IFiscalManager, FiscalManager>();
		containerRegistry.RegisterSingleton<IHealthCheckManager, HealthCheckManager>();
		containerRegistry.RegisterSingleton<ILicenseManager, LicenseManager>();
		containerRegistry.RegisterSingleton<IOrderEndpointManager, OrderEndpointManager>();
		containerRegistry.RegisterSingleton<IOrderManager, OrderManager>();
		containerRegistry.RegisterSingleton<IPaymentTypeManager, PaymentTypeManager>();
		containerRegistry.RegisterSingleton<IPluManager, PluManager>();
		containerRegistry.RegisterSingleton<IRoleManager, RoleManager>();
		containerRegistry.RegisterSingleton<IStockManager, StockManager>();
		containerRegistry.RegisterSingleton<IStockTakingManager, StockTakingManager>();
		containerRegistry.RegisterSingleton<IStockTransferManager, StockTransferManager>();
		containerRegistry.RegisterSingleton<ITicketManager, TicketManager>();
		containerRegistry.RegisterSingleton<IUserManager, UserManager>();
		containerRegistry.RegisterSingleton<IVatManager, VatManager>();
		containerRegistry.RegisterSingleton<IZoneManager, ZoneManager>();

		// The notification-aware collections are singletons as well, so each kind of item is held
		// in one collection for the app.
		containerRegistry.RegisterSingleton<IFiscalNotificationAwareCollection, FiscalNotificationAwareCollection>();
		containerRegistry.RegisterSingleton<IPaymentTypeNotificationAwareCollection, PaymentTypeNotificationAwareCollection>();
		containerRegistry.RegisterSingleton<IStockNotificationAwareCollection, StockNotificationAwareCollection>();
		containerRegistry.RegisterSingleton<IUserNotificationAwareCollection, UserNotificationAwareCollection>();
		containerRegistry.RegisterSingleton<IVatNotificationAwareCollection, VatNotificationAwareCollection>();
	}
}
