/*
 * Prism module for the API connection. Once the container is ready, it registers the connection
 * settings form in the module settings region and a notification connection indicator in the
 * toolbar. It then adds the response handler of the resolved FailedRequestsLoggingInteceptor to
 * the API client's interceptors. ApiModuleOptions is a static, settable options object that other
 * code reads.
 */
using CyroRex.Portos.ApiClient;
using CyroRex.Portos.Core;
using CyroRex.Portos.Notifications;
using CyroRex.Portos.POS.Modules.Api.Configuration.Views;
using CyroRex.Portos.POS.Modules.Api.MenuItems;
using CyroRex.Portos.POS.Modules.Api.Services;
using CyroRex.Portos.POS.Modules.Api.Services.Interceptors;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace CyroRex.PrismWpfApp.Modules.PortosApi;

internal sealed partial class ApiModule : IModule
{
	/// <summary>
	/// Static, so it must be configured before settings are read through ApiModuleSettingsDto,
	/// which takes DefaultDeviceName from here.
	/// </summary>
	public static ApiModuleOptions Options { get; set; } = new ApiModuleOptions();

	public void OnInitialized(IContainerProvider containerProvider)
	{
		var regionManager = containerProvider.Resolve<IRegionManager>();
		regionManager.RegisterViewWithRegion("AppModuleSettingsRegion", typeof(ApiModuleSettingsView));
		regionManager.RegisterViewWithRegion("AppToolBarRegion", typeof(NotificationConnectionStatusIndicator));

		var portosClient = containerProvider.Resolve<IPortosClient>();
		portosClient.AddInterceptor(new ResponseInterceptorHandler(containerProvider.Resolve<FailedRequestsLoggingInteceptor>().ResponseHandler));
	}
}

public sealed class ApiModuleOptions
{
	public Envs Environment { get; set; }

	/// <summary>
	/// Used as the device name whenever the stored Api settings have none.
	/// </summary>
	public string DefaultDeviceName { get; set; } = "P01";

	public ResourceChangedNotificationEventSubscriptionRequestBuilder NotificationEventSubscriptionRequestBuilder { get; } = new();
}
