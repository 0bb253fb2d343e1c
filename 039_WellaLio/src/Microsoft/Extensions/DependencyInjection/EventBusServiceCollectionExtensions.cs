using WellaLio.EventBus;

namespace Microsoft.Extensions.DependencyInjection;

public static class EventBusServiceCollectionExtensions
{
	/// <summary>
	/// The providing method registers the <see cref="IEventBus"/> implmentation in
	/// the provided <see cref="IServiceCollection"/>. This allows the dependency injection container
	/// to inject event buses as required, configured through the service container.
	/// </summary>
	/// <param name="self">Service collection to extend</param>
	public static IServiceCollection AddServiceBus(this IServiceCollection self)
	{
		// Singleton so one bus serves every consumer; handlers still resolve per publish scope.
		self.AddSingleton<IEventBus, ServiceProviderEventBus>();
		return self;
	}

	/// <summary>
	/// A scoped handler is shared with other scoped services resolved in the same publish call.
	/// </summary>
	public static void AddScopedEventHandler<TEvent, THandler>(this IServiceCollection self)
		where THandler : class, IEventHandler<TEvent>
		=> self.AddScoped<IEventHandler<TEvent>, THandler>();

	/// <summary>
	/// Registering a handler twice adds it twice, so it runs twice per event.
	/// </summary>
	public static void AddTransientEventHandler<TEvent, THandler>(this IServiceCollection self)
		where THandler : class, IEventHandler<TEvent>
		=> self.AddTransient<IEventHandler<TEvent>, THandler>();
}
