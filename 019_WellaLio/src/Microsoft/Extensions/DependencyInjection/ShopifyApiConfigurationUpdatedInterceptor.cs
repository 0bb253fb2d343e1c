/*
 * Requests an application restart when a configuration update switches the Shopify extension on or
 * off.
 */
using WellaLio.API.Configuration;
using WellaLio.EventHandlers;

// ReSharper disable once CheckNamespace
namespace Microsoft.Extensions.DependencyInjection;

internal sealed class ShopifyApiConfigurationUpdatedInterceptor : IApiConfigurationUpdatedInterceptor
{
	public void OnConfigurationChanged(
		ApiConfigurationUpdatedInterceptorContext context)
	{
		ShopifyOptions? previousOptions = context.Event.PreviousConfiguration?.Extensions.Find<ShopifyOptions>(
			"Shopify");

		ShopifyOptions? currentOptions = context.Event.CurrentConfiguration?.Extensions.Find<ShopifyOptions>(
			"Shopify");

		// Null-propagation makes a missing configuration compare as null, so going from absent to
		// disabled also requests a restart.
		context.RestartRequested = previousOptions?.IsEnabled != currentOptions?.IsEnabled;
	}
}
