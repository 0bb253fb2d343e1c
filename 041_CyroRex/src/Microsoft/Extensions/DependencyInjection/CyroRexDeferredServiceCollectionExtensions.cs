/*
 * Registers the JSON deferred-object factory as a singleton IDeferredObjectFactory, configured
 * through the options pattern.
 */
using System;
using System.Linq;
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using CyroRex.DeferredObject;
using CyroRex.DeferredObject.Json;

namespace Microsoft.Extensions.DependencyInjection
{
	public static class CyroRexDeferredServiceCollectionExtensions
	{
		public static IServiceCollection AddDeferredJson(this IServiceCollection services, Action<DeferredJsonObjectOptions>? configure = null)
		{
			Guard.IsNotNull(services);

			var options = services.AddOptions<DeferredJsonObjectOptions>();
			if (configure != null)
			{
				options.Configure(configure);
			}

			// Runs on first resolution, so options configured after this call are still applied.
			// Without settings, JsonSerializer.CreateDefault is used.
			services.AddSingleton<IDeferredObjectFactory, DeferredJsonObjectFactory>(serviceProvider =>
			{
				var options = serviceProvider.GetRequiredService<IOptions<DeferredJsonObjectOptions>>().Value;
				var serializer = options.SerializerSettings is not null
					? JsonSerializer.Create(options.SerializerSettings)
					: JsonSerializer.CreateDefault();
				// Adds the deferred converter only if none is present, so deferred-typed
				// properties deserialize and a converter the caller supplied is not duplicated.
				if (!serializer.Converters.Any(i => i is DeferredJsonObjectJsonConverter))
				{
					serializer.Converters.Add(DeferredJsonObjectJsonConverter.Default);
				}
				return new DeferredJsonObjectFactory(serializer);
			});
			return services;
		}
	}
}
