/*
 * Wires the Shopify extension into an ASP.NET Core host. One method adds this assembly's
 * controllers to MVC. The other registers Shopify services, validators, the restart interceptor
 * and the named "Shopify" options, and then makes the CORS origins follow whether those options
 * are enabled.
 */
using FluentValidation;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using WellaLio.API.Configuration;
using WellaLio.API.Cors;
using WellaLio.API.Shopify;
using WellaLio.EventHandlers;

// ReSharper disable once CheckNamespace
namespace Microsoft.Extensions.DependencyInjection;

public static class ShopifyApplicationPartManagerExtensions
{
	public static IMvcBuilder AddShopifyController(
		this IMvcBuilder self) =>
		self.ConfigureApplicationPartManager(m =>
		{
			// Adding the assembly that contains this class lets MVC discover the Shopify
			// controllers defined in it.
			var assemblyPart = new AssemblyPart(typeof(ShopifyApplicationPartManagerExtensions).Assembly);
			m.ApplicationParts.Add(assemblyPart);

		});

	public static IServiceCollection AddShopifyExtension(
		this IServiceCollection self,
		Action<ShopifyOptions>? configure = null)
	{
		// A null configure becomes a no-op, so the options setup below always has a delegate to
		// run.
		configure ??= _ => { };
		self.AddSingleton<IShopifyReceiptFactory, ShopifyReceiptFactory>();
		self.AddSingleton<IGiftCardSaleConfirmationRegistry, GiftCardSaleConfirmationRegistry>();
		self.AddSingleton<IValidator<ShopifyOptions>, ShopifyOptionsValidator>();
		self.AddSingleton<IValidator<ShopifyInvoicePaymentCreateContextDto>, ShopifyInvoicePaymentCreateContextDtoValidator>();
		// TryAddEnumerable skips only a repeat registration of this same interceptor.
		self.TryAddEnumerable(ServiceDescriptor.Transient<IApiConfigurationUpdatedInterceptor, ShopifyApiConfigurationUpdatedInterceptor>());
		self.AddApiExtensions().Register("Shopify", builder =>
		{
			builder.WithOptions<ShopifyOptions, ShopifyOptionsValidator>(
				o => o.Configure(configure));
		});

		// Every run of the callback below shares this flag, so the Shopify origins are removed on
		// disable only after an earlier run has added them.
		var appliedCorsSettings = false;

		self.AddOptions<CorsOptions>()
			.DependsOn<ShopifyOptions, CorsOptions>((shopifyOpts, opts) =>
			{
				if (shopifyOpts.IsEnabled)
				{
					opts.AllowOrigins.Add("https://cdn.shopify.com");
					opts.AllowOrigins.Add("https://extensions.shopifycdn.com");
					appliedCorsSettings = true;
				}
				else if (appliedCorsSettings)
				{
					opts.AllowOrigins.Remove("https://cdn.shopify.com");
					opts.AllowOrigins.Remove("https://extensions.shopifycdn.com");
				}
			});

		return self;
	}
}
